/*
 * Asset holding four designer-set colour arrays for stars, buttons, energy and sign prefabs.
 */
using System;
using UnityEngine;

namespace Ixberex
{
    [Serializable]
    public class CustomColorConfig : ScriptableObject
    {
        [SerializeField] public Color[] StarColors;
        [SerializeField] public Color[] BtnColors;
        [SerializeField] public Color[] EnergyColor;
        [SerializeField] public Color[] SignPrefabColor;
    }
}
