using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Keeps this UI element over a point of the game world, each frame, once
    /// <see cref="followPosition"/> is set.
    /// </summary>
    public class WorldUIBindPos : MonoBehaviour
    {
        private Vector3 m_FollowPosition;
        private bool m_IsFollowing;

        public Vector3 followPosition
        {
            set
            {
                m_FollowPosition = value;
                m_IsFollowing = true;
                UpdatePosition();
            }
        }

        private void LateUpdate()
        {
            if (m_IsFollowing)
            {
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(m_FollowPosition);
            Vector3 uiPos = UIMgr.S.uiRoot.uiCamera.ScreenToWorldPoint(screenPos);
            transform.position = new Vector3(uiPos.x, uiPos.y, transform.position.z);
        }
    }
}
