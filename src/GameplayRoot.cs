/*
 * Declares a MonoBehaviour that holds only a private boolean flag.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class GameplayRoot : MonoBehaviour
    {
        private bool m_IsGame;
    }
}
