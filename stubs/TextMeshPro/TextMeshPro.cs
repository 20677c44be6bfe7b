// Stand-in for TextMeshPro's world-space text (headless).
using UnityEngine;

namespace TMPro
{
    /// <summary>Text shown in the world at its object's position.</summary>
    public class TextMeshPro : Behaviour
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
