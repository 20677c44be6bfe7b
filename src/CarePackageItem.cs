/*
 * A pickup that hops between the waypoints of a Way along quadratic Bezier arcs, one arc for each
 * pair of neighbouring points. Update moves the target index by m_StepDir once the item is within
 * about 0.32 units of the end point. Past either end of the list the item is recycled, which also
 * resets the manager's spawn time. When recycling is off, it turns around and walks the path back
 * instead. GetReward sends the event for the configured package type, usually with the position as
 * an "x,y,z" string, and then recycles the item.
 */
using SydaTia.Game.Config;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class CarePackageItem : MonoBehaviour {

		public SpriteRenderer m_Render;

		private Way m_Way;
		private Vector3 m_StartPos;
		private Vector3 m_EndPos;
		private Vector3 m_Peak;
		private int m_TargetPointIndex;
		private float m_Timer;
		private bool m_IsLoad;
		private TDCarePackage m_TdCare;
		//用来记录是否该回收
		private bool m_IsNeedRecyle = true;

		private int m_StepDir = 1;

		/// <summary>
		/// Passing false makes the item patrol back and forth along the way until GetReward or
		/// other code recycles it.
		/// </summary>
		public void Init(Way way,TDCarePackage tdCare,bool needRecyle = true)
		{
			m_Way = way;
			transform.position = way.m_LstWayPoints[0].position;
			m_TargetPointIndex = 1;
			InitTrajectory();

			m_TdCare = tdCare;
			m_Render.sprite = GameplayMgr.S.ResLoader.LoadSync(tdCare.icon) as Sprite;

			m_IsNeedRecyle = needRecyle;

			m_StepDir = 1;
			m_IsLoad = true;
		}

		void Update()
		{
			if(!m_IsLoad){
				return;
			}
			// Reached only when the index starts out of range, as on a way with a single point.
			if(m_TargetPointIndex >= m_Way.m_LstWayPoints.Count || m_TargetPointIndex <= 0){

                if(m_IsNeedRecyle){
    				RecyleObj();
                }else{

                    m_StepDir = -m_StepDir;
                    m_TargetPointIndex = m_TargetPointIndex + m_StepDir;
                }
			}else{
				Vector3 toEnd = m_EndPos - transform.position;
				if(Vector3.SqrMagnitude(toEnd) >= 0.1f){
					m_Timer += Time.deltaTime;
					// Each hop takes about 4 seconds; t stops at 1, so a late frame lands on the
					// end point.
					transform.position = SimpleBezier(m_StartPos, m_EndPos, m_Peak, m_Timer, 4f);
				}else{
					m_TargetPointIndex = m_TargetPointIndex + m_StepDir;

					// Index 0 also counts as past the end, so on the way back the item turns at
					// point 1 and does not return to point 0.
					if(m_TargetPointIndex >= m_Way.m_LstWayPoints.Count || m_TargetPointIndex <= 0){
						if(m_IsNeedRecyle){
							RecyleObj();
						}else{
							m_StepDir = -m_StepDir;
							// No new trajectory is built here; the end point is already reached,
							// so the next frame steps the index again and builds one.
							m_TargetPointIndex = m_TargetPointIndex + m_StepDir;
						}
					}else{
						InitTrajectory();
					}
				}
			}
		}

		private void InitTrajectory()
		{
			m_StartPos = transform.position;
			m_EndPos = m_Way.m_LstWayPoints[m_TargetPointIndex].transform.position;
			Vector3 midPoint = (m_StartPos + m_EndPos) / 2f;
		    Vector3 dir = (m_StartPos - m_EndPos).normalized;
		    Vector3 side = new Vector3(dir.y, dir.x, 0.0f);
		    // Example: for dir (1,0), side is (0,1), so the control point sits 2 units above the
		    // midpoint and the hop bows upward.
		    m_Peak = midPoint + side * 2f;

			m_Timer = 0.0f;
		}

		private Vector3 SimpleBezier(Vector3 startPoint, Vector3 endPoint, Vector3 peakPoint, float time, float duration)
		{
			var t = Mathf.Clamp01(time / duration);
			var t1 = 1 - t;
			// Example: at t 0.5 the result is a quarter of the start, half of the peak and a
			// quarter of the end.
			return t1 * t1 * startPoint + 2.0f * t1 * t * peakPoint + t * t * endPoint;
		}
			
		private void RecyleObj()
		{
			m_IsLoad = false;
			// Both the end of the path and a pickup come through here, so the spawn time is reset
			// either way.
			CarePackageMgr.S.ResetSpawnTime();
			GameObjectPoolMgr.S.Recycle(gameObject);
		}

		public void GetReward()
		{
			// A careType with no matching case sends no event, but the item is still recycled.
			switch((CarePackageType)(m_TdCare.careType))
			{
				case CarePackageType.CRITIC_TAP:
					EventSystem.S.Send(EventID.CareTypeCriticTap, m_TdCare.effectValue, string.Format("{0},{1},{2}", transform.position.x, transform.position.y, transform.position.z));
					break;
				case CarePackageType.COINS:
					EventSystem.S.Send(EventID.CareTypeCoin, string.Format("{0},{1},{2}", transform.position.x, transform.position.y, transform.position.z));
					break;
				case CarePackageType.BOOSTER:
					EventSystem.S.Send(EventID.CareTypeBoost, m_TdCare.effectValue, m_TdCare.effectTime);
					break;
				case CarePackageType.EXPLOSION:
					EffectControl.S.PlayEffect("ExplosionFireballFire",this.transform.position, true);
					EventSystem.S.Send(EventID.CareTypeExplosion, m_TdCare.effectValue, string.Format("{0},{1},{2}", transform.position.x, transform.position.y, transform.position.z));
					break;
				case CarePackageType.FREEZE:
					EventSystem.S.Send(EventID.CareTypeFreeze, m_TdCare.effectTime);
					break;
				case CarePackageType.FREELEVELUP:
					int minLevel = 0;
                    int towerId = 0;
					// Fills minLevel and towerId by ref, and the event carries both along with the
					// position.
					TowerMgr.S.CalLowestLevelTower(ref minLevel,ref towerId);
					EventSystem.S.Send(EventID.FreeUpgradeTrigger, minLevel,towerId, string.Format("{0},{1},{2}", transform.position.x, transform.position.y, transform.position.z));
					break;
			}

			RecyleObj();
		}
	}
}
