/*
 * Appends the transform's direct children in hierarchy order as waypoints; calling it again
 * appends them again, creating duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class Way : MonoBehaviour
    {
        public List<Transform> m_LstWayPoints = new List<Transform>();

        public void FindWayPoints()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                m_LstWayPoints.Add(transform.GetChild(i));
            }
        }
    }
}
