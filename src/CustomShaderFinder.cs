/*
 * Declares a MonoBehaviour that has no fields or methods of its own.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class CustomShaderFinder : MonoBehaviour
    {
    }
}
