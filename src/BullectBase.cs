/*
 * A pooled bullet that flies at 30 units per second toward its target, or straight up when it has
 * none. It damages the first object tagged EnemyTag that has an EnermyBase, then returns to the
 * pool. It also returns to the pool when it leaves the screen at the sides or top, or on
 * DestoryAllEnermy.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class BullectBase : MonoBehaviour {

		private EnermyBase m_EnermyBase;
		private double m_Damage;
		private Vector3 m_From = Vector3.zero;
		private Vector3 m_Directoion;
		private float m_SpeedScale = 1f;
		public TrailRenderer trail;

		void OnEnable()
		{
			EventSystem.S.Register(EventID.DestoryAllEnermy, DestoryAllEnermy);

		}

		void OnDisable()
		{
			EventSystem.S.UnRegister(EventID.DestoryAllEnermy, DestoryAllEnermy);

		}

		private void DestoryAllEnermy(int key, params object[] param)
		{
			GameObjectPoolMgr.S.Recycle(gameObject);
		}


		public void SetSpeedScale(float scale)
		{
			this.m_SpeedScale = scale;
		}

		public void Shoot(double damage, Vector3 from, EnermyBase target)
		{

			m_Damage = damage;
			m_From = from;

			m_EnermyBase = target;

			if (trail != null)
				trail.Clear();
		}

		void Update()
		{
			// Bullets stay still while the level is in the Die state.
			if (LevelMgr.S.LevelState == LevelState.Die)
				return;

			Vector3 direction = Vector3.up;
			if (m_EnermyBase != null)
				direction = (m_EnermyBase.transform.position - m_From).normalized;

			transform.position += direction * 30f * Time.deltaTime;

			if (this.transform.position.x > GameCamMgr.S.ScreenWidth / 2||
				this.transform.position.x < -GameCamMgr.S.ScreenWidth / 2||
				this.transform.position.y > GameCamMgr.S.ScreenHeight / 2)
				GameObjectPoolMgr.S.Recycle(gameObject);
		}


		void OnTriggerEnter2D(Collider2D other)
		{
			if (other.CompareTag("EnemyTag"))
			{
				EnermyBase enermy = other.GetComponent<EnermyBase>();
				if (enermy)
				{
					enermy.Hit(m_Damage);
					GameObjectPoolMgr.S.Recycle(gameObject);
				}
			}
		}
	}
}
