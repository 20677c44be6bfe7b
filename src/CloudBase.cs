/*
 * A background cloud that picks a random sprite, size and speed, drifts right, and returns to the
 * pool once it is more than one unit past the right screen edge.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class CloudBase : MonoBehaviour {
		
		public SpriteRenderer renderer;
		private float m_Speed = 1;
		
		void Awake()
		{
			// Awake runs once per instance, so a pooled cloud keeps these random choices when it
			// is reused.
			renderer.sprite = GameplayMgr.S.ResLoader.LoadSync("cloud_0" + RandomHelper.Range(1,3)) as Sprite;

			var scale = RandomHelper.Range(0.8f,1.5f);
			transform.localScale = new Vector3(scale,scale,scale);
			m_Speed = RandomHelper.Range(0,0.8f);
		}
		
		void Update()
		{
			this.transform.Translate(new Vector3(1, 0, 0) * Time.deltaTime * m_Speed);
			if(this.transform.position.x > GameCamMgr.S.ScreenWidth / 2 + 1)
				GameObjectPoolMgr.S.Recycle(gameObject);

		}
	}
}
