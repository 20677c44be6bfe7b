/*
 * Sets Unity's global time scale; timeScale clamps it to 0–2, and PostTimeEffect applies a
 * temporary scale that is later tweened back.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
	public class GameTimeMgr : TSingleton<GameTimeMgr>
	{
		private float m_TimeScale = 1.0f;

		public float TimeScale
		{
			get { return m_TimeScale; }
			set
			{
				m_TimeScale = value;
				Time.timeScale = m_TimeScale;
			}
		}

		public float timeScale
		{
			get
			{
				return Time.timeScale;
			}
			set
			{
				Time.timeScale = Mathf.Clamp(value, 0f, 2f);
			}
		}

		public void PostTimeEffect(float duration, float timeScale)
		{
			float cur = this.timeScale;
			Timer.S.Post2Really((v) =>
			{
				// The lambdas capture the timeScale parameter, not the property: it tweens back to
				// cur over one second, and each step is written through the clamped setter.
				DOTween.To(() => { return timeScale; }, (x) => { timeScale = x; }, cur, 1).OnUpdate(() =>
				{
					this.timeScale = timeScale;
				});
			}, duration);

			this.timeScale = timeScale;
		}
	}
}
