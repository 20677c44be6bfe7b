/*
 * Draws the screen through a material in OnRenderImage and animates that material's _R float
 * whenever a timer skill is released.
 */
using DG.Tweening;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class Distortion : MonoBehaviour
    {
        public Material mat;

        // Use this for initialization
        void Awake()
        {
            if (mat == null)
            {
                // Falls back to loading the material from the Temp loader when none is assigned in
                // the inspector.
                mat = ResLoader.Allocate("Temp").LoadSync("DisScreenMat") as Material;
            }
            mat.SetFloat("_R", 0);
            EventSystem.S.Register(EventID.OnTimerSkillReleased, PlayEffect);
        }

        void OnDestroy()
        {
            EventSystem.S.UnRegister(EventID.OnTimerSkillReleased, PlayEffect);
        }

        void PlayEffect(int key, params object[] param)
        {
            // Kills any running tween on the material, completing it first, before starting a new
            // 2-second rise of _R to 3 that resets to 0 when done.
            mat.DOKill(true);

            mat.DOFloat(3, "_R", 2).OnComplete(() =>
            {
                mat.SetFloat("_R", 0);
            });
        }

        void OnRenderImage(RenderTexture src, RenderTexture dst)
        {
            Graphics.Blit(src, dst, mat);
        }
    }
}
