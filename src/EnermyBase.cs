/*
 * Moves a pooled falling enemy and resolves hits on it. InitValue sets hp, speed and scale from
 * the enemy table and the current wave. Update steers the enemy down, or away from the overlapping
 * enemies it has listed. Hit adds damage until the enemy pays coins, spawns enemies of a lower id,
 * pushes its neighbours and goes back to the pool. Trigger callbacks fill each enemy's overlap
 * list, and Update reassigns pairs so the upper enemy does the steering. Events registered while
 * enabled change speed, lift enemies or clear them all, and falling below the tower's die height
 * calls LevelDie.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
using Ixberex;
using TMPro;


namespace SydaTia.Game
{
	public class EnermyBase : MonoBehaviour
	{
		public SpriteRenderer rendererHit;
		/// <summary>
		/// Overlapping enemies this one steers away from; other enemies add to it through
		/// ColliderEnermy, and InitValue and death swap in a new empty list.
		/// </summary>
		public List<EnermyBase> m_ColliderEnermy = new List<EnermyBase>();
		public TextMeshPro m_Txt;
		protected float m_SpeedMultiplier = 1;
		protected Vector3 m_ExternalForce = Vector3.zero;
		public SpriteRenderer renderer;
		protected Vector3 m_TargetMovement;

		private float m_HalfScreenWidth;


		protected Vector3 currentMovement;

		[HideInInspector]
		public bool m_ForceDirection;

		//From config begin
		protected int m_EnermyId;
		protected double m_InitHp = 10;
		protected float m_Speed;
		protected double m_Hit;
		//From config end

		//Variable begin
		protected double m_InitHitHp;
		protected bool m_IsDie = false;
		protected float m_SpeedScale = 1.0f;
		private float m_SpeedScaleCare = 1.0f;

		//Variable end
		protected virtual void OnEnable()
		{
			m_SpeedScale = 1;
			m_SpeedScaleCare = 1;
			EventSystem.S.Register(EventID.OnEnemyMoveSpeedChange, OnSpeedChange);
			EventSystem.S.Register(EventID.OnForceInfluence, OnForceInfluence);
			EventSystem.S.Register(EventID.DestoryAllEnermy, DestoryAllEnermy);
			EventSystem.S.Register(EventID.CareTypeFreezeEnermy, CareTypeFreezeEnermy);
			// Half the visible width in world units: orthographic size 5 at 1920 by 1080 gives
			// about 8.9.
			m_HalfScreenWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
		}

		protected virtual void OnDisable()
		{
			EventSystem.S.UnRegister(EventID.OnEnemyMoveSpeedChange, OnSpeedChange);
			EventSystem.S.UnRegister(EventID.OnForceInfluence, OnForceInfluence);
			EventSystem.S.UnRegister(EventID.DestoryAllEnermy, DestoryAllEnermy);
			EventSystem.S.UnRegister(EventID.CareTypeFreezeEnermy, CareTypeFreezeEnermy);
		}

		void DestoryAllEnermy(int key, params object[] para)
		{
			EffectControl.S.PlayBombEffect(transform.position, "efff_die");
			GameObjectPoolMgr.S.Recycle(gameObject);
		}

		void OnForceInfluence(int key, params object[] param)
		{
			var y = transform.position.y;
			transform.DOMoveY(y + RandomHelper.Range(1f, 3f), RandomHelper.Range(1f, 1.5f));
		}
		void OnSpeedChange(int key, params object[] param)
		{
			if (param != null && param.Length > 0)
			{
				if (renderer.enabled)
				{
					// param[0] must be a boxed float for this unboxing cast; enemies hidden above
					// the screen (see UpdateDisplay) keep scale 1.
					m_SpeedScale = (float)param[0];
				}
				else
				{
					m_SpeedScale = 1;
				}
			}
		}

		void CareTypeFreezeEnermy(int key, params object[] para)
		{
			m_SpeedScaleCare = float.Parse(para[0].ToString());
		}

		/// <summary>
		/// Init enemy's value from table;
		/// </summary>
		/// <param name="enermyId">Enermy identifier.</param>
		public void InitValue(int enermyId)
		{
			m_IsDie = false;
			m_EnermyId = enermyId;
			CalHp();
			renderer.sprite = GameplayMgr.S.ResLoader.LoadSync("circle_0" + RandomHelper.Range(1, 5)) as Sprite;
			m_InitHitHp = 0;
			m_ColliderEnermy = new List<EnermyBase>();
			m_SpeedMultiplier = 1;
			m_TargetMovement = Vector3.zero;
			currentMovement = Vector3.zero;

            var size = TDEnermyTable.GetData(enermyId).size;
            transform.localScale = new Vector3(size, size, size);

            // 7 units over the table's moveTime: moveTime 3.5 gives 2 units per second before
            // multipliers.
            m_Speed = 7f / TDEnermyTable.GetData(m_EnermyId).moveTime;
			this.UpdateTxt();
		}

		private void CalHp()
		{
			m_Hit = TDEnermyTable.GetData(m_EnermyId).hit;
			double hp = 0;
			// Wave 0 enemies get 1 hp; later waves multiply wave damage, table hit and difficulty,
			// e.g. 5 × 3 × 2 = 30.
			if (DataClassHandler<GameData>.data.wave > 0)
			{
				var damage = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(DataClassHandler<GameData>.data.wave);
				hp = damage * m_Hit * PrestigesMgr.S.GetDifficultyFactor();
			}
			else
			{
				hp = 1;
			}
			m_InitHp = hp;
		}

		public List<EnermyBase> ColliderEnermy
		{
			get
			{
				return m_ColliderEnermy;
			}
		}
		/// <summary>
		/// Lists an overlapping enemy only when it sits higher, or at equal height when the other
		/// has not already listed this one, so the two enter events of a pair add it on one side
		/// only.
		/// </summary>
		void OnTriggerEnter2D(Collider2D other)
		{
			EnermyBase ne = other.GetComponent<EnermyBase>();
			if (ne != null)
			{
				if (ne.transform.position.y > this.transform.position.y)
				{
					if (!m_ColliderEnermy.Contains(ne))
					{
						m_ColliderEnermy.Add(ne);
					}
				}
				else if (ne.transform.position.y == this.transform.position.y)
				{
					if (!ne.m_ColliderEnermy.Contains(this) && !m_ColliderEnermy.Contains(ne))
					{
						m_ColliderEnermy.Add(ne);
					}
				}
			}
		}

		void OnTriggerExit2D(Collider2D other)
		{
			EnermyBase ne = other.GetComponent<EnermyBase>();
			if (ne != null)
			{
				m_ColliderEnermy.Remove(ne);
			}
		}

		protected virtual void Update()
		{
			// Nothing moves while the level is in its Die state or time is stopped; bosses set Die
			// during their death delay.
			if (LevelMgr.S.LevelState == LevelState.Die)
			{
				return;
			}

			if (Time.timeScale <= 0f || Time.deltaTime <= 0f)
			{
				return;
			}

			if (transform.position.y > 20)
			{
				if (m_ColliderEnermy.Count > 0)
				{
					transform.position = SpawnMgr.S.GetRandomSpawnPos();
					m_ColliderEnermy.Clear();
				}
			}

			if (m_ColliderEnermy.Count == 0)
			{
				m_TargetMovement = Vector3.down;
				m_SpeedMultiplier = 1;
			}
			else
			{
				// Drops neighbours that are inactive or more than 2 units away, and hands a
				// non-forced neighbour that is now higher over to that neighbour's own list, so
				// the upper enemy of a pair does the steering.
				for (int i = 0; i < m_ColliderEnermy.Count; i++)
				{
					if (!m_ColliderEnermy[i].gameObject.activeSelf)
					{
						m_ColliderEnermy.RemoveAt(i);
						continue;
					}
					Vector3 pos = m_ColliderEnermy[i].transform.position;
					if ((pos - transform.position).magnitude > 2)
					{
						m_ColliderEnermy.RemoveAt(i);
					}
					else
					{
						if (pos.y > this.transform.position.y && !m_ColliderEnermy[i].m_ForceDirection)
						{
							if (!m_ColliderEnermy[i].ColliderEnermy.Contains(this))
							{
								m_ColliderEnermy[i].ColliderEnermy.Add(this);
							}
							m_ColliderEnermy.RemoveAt(i);
						}
					}
				}

				Vector3 averagePos = Vector3.zero;
				for (int i = 0; i < m_ColliderEnermy.Count; i++)
				{
					averagePos += (m_ColliderEnermy[i].transform.position);
				}
				averagePos /= m_ColliderEnermy.Count;
				// Heads straight away from the neighbours' average position, with the vertical
				// part cut to 80%, at four times normal speed.
				Vector3 movingDir = -(averagePos - transform.position).normalized;
				movingDir.y *= 0.8f;
				m_TargetMovement = movingDir;
				m_SpeedMultiplier = 4;
			}

			if (transform.position.y > 7f)
			{
				// Above y 7 a pull toward x 0 is added: at x 3.5 with half-width 5, x changes by
				// -3.5 / 5 / 7 = -0.1 before normalising.
				m_TargetMovement = m_TargetMovement + (Vector3.zero - transform.position).x * Vector3.right / m_HalfScreenWidth / 7f;
			}
			m_ExternalForce = Vector3.Lerp(m_ExternalForce, Vector3.zero, Time.deltaTime * 4);
			if (this is BossBase && m_ForceDirection)
			{
				m_TargetMovement = Vector3.down * m_Speed;
				m_ExternalForce = Vector3.zero;
			}
			else
			{
				m_TargetMovement =  m_TargetMovement.normalized * m_SpeedMultiplier * m_Speed;
			}
			// Because deltaTime is above zero here, the Lerp factor deltaTime × 10 / (deltaTime ×
			// 60) is always 1/6, so movement closes a sixth of the gap to its target each frame
			// whatever the frame time.
			currentMovement = Vector3.Lerp(currentMovement, m_TargetMovement, Time.deltaTime * (10f / (Time.deltaTime * 60))) + m_ExternalForce;
			transform.Translate(currentMovement * Time.deltaTime * m_SpeedScale * m_SpeedScaleCare);
			Vector3 pos2 = transform.position;
			pos2.x = Mathf.Clamp(pos2.x, transform.localScale.x - GameCamMgr.S.ScreenWidth / 2f, GameCamMgr.S.ScreenWidth / 2f - transform.localScale.x);
			transform.position = pos2;
			// Visible only below one unit above the screen top; OnSpeedChange reads this flag.
			UpdateDisplay(transform.position.y < GameCamMgr.S.ScreenHeight / 2f + 1f);

			if (transform.position.y < TowerMgr.S.DiePostionY)
			{
				LevelMgr.S.LevelDie();
			}
        }

		protected void UpdateDisplay(bool isShowObj)
		{
			renderer.enabled = isShowObj;
			m_Txt.enabled = isShowObj;
		}

		/// <summary>
		/// Reports this enemy's hp to SpawnMgr, then pushes each enemy the cast finds within a
		/// radius equal to this scale by 0.15 into the upper half-plane. The target point is raised
		/// to at least one unit above, so a neighbour at offset (1, 0) is pushed along 45 degrees,
		/// about (0.106, 0.106).
		/// </summary>
		private void RepulseOtherEnemies()
		{
			SpawnMgr.S.AddCurrentWaveHp(m_InitHp);
			RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, transform.localScale.x, Vector2.up, 0.01f);
			for (int i = 0; i < hits.Length; i++)
			{
				EnermyBase enermy = hits[i].collider.GetComponent<EnermyBase>();
				if (enermy)
				{
					Vector3 pos = enermy.transform.position;
					pos.y = Mathf.Max(transform.position.y + 1, pos.y);
					float dy = pos.y - transform.position.y;
					float rad = Mathf.Atan2(dy, pos.x - transform.position.x);
					enermy.AddForce(new Vector3(Mathf.Cos(rad) * 0.15f, Mathf.Sin(rad) * 0.15f, 0));
				}
			}
		}

		/// <summary>
		/// Calls SpawnEnemy with sizeId - 1 four times. Even i sit at x -scale/2 and odd i between
		/// 0 and scale/4, each 0.25 to 0.4 × scale higher, so scale 2 gives x -1 or 0 to 0.5, and
		/// 0.5 to 0.8 up.
		/// </summary>
		private void GenerateSubEnemies(int sizeId)
		{
			float offset = transform.localScale.x / 2f;
			for (int i = 0; i < 4; i++)
			{
				var isRight = i % 2;
				var subEnemy = SpawnMgr.S.SpawnEnemy(sizeId - 1, true);
				subEnemy.transform.position = transform.position + new Vector3(-transform.localScale.x * 0.5f + offset * RandomHelper.Range(1f, 1.5f) * isRight, transform.localScale.x * 0.5f - offset * RandomHelper.Range(0.2f, 0.5f));
			}
		}
		private void AddForce(Vector3 force)
		{
			m_ExternalForce += force;
		}

		public virtual void Hit(double damage = 1)
		{
			if (m_IsDie)
			{
				return;
			}
			AudioMgr.S.PlaySound("hitted");
			EffectControl.S.PlayBombEffect(transform.position, "Bomb" + m_EnermyId);
			// Id 0 dies on any hit, skipping the hp check and spawning no children.
			if (m_EnermyId == 0)
			{
				EffectControl.S.PlayBombEffect(transform.position, "efff_die");
				SpawnMgr.S.CreateCoins(transform.position, m_EnermyId + 1, CalReward());
				RepulseOtherEnemies();
				m_ColliderEnermy = new List<EnermyBase>();
				SpawnMgr.S.RemoveEnemy(m_EnermyId);
				GameObjectPoolMgr.S.Recycle(this.gameObject);
				m_IsDie = true;
				return;
			}
			m_InitHitHp += damage;
			// Both sides are truncated to long: hp 10.9 counts as 10, so damage totalling 10.2
			// kills.
			if ((long)m_InitHitHp >= (long)m_InitHp)
			{
				SpawnMgr.S.CreateCoins(transform.position, m_EnermyId + 1, CalReward());
				if (m_EnermyId > 0)
				{
					GenerateSubEnemies(m_EnermyId);
				}
				RepulseOtherEnemies();
				m_ColliderEnermy = new List<EnermyBase>();
				SpawnMgr.S.RemoveEnemy(m_EnermyId);
				GameObjectPoolMgr.S.Recycle(this.gameObject);
				m_IsDie = true;
			}
			else
			{
				var size = Define.ENERMY_SIZE[m_EnermyId];
				transform.DOKill();
				transform.localScale = new Vector3(size, size, size);
				transform.DOScale(new Vector3(size + 0.1f, size - 0.1f, size), 0.1f).OnComplete(() =>
				{
					transform.localScale = new Vector3(size, size, size);
				});

				rendererHit.DOKill();
				var color = rendererHit.color;
				rendererHit.color = new Color(color.r, color.g, color.b, 1f);
				rendererHit.DOFade(0f, 0.2f);
				UpdateTxt();
			}
		}

		protected void UpdateTxt()
		{
			m_Txt.text = m_EnermyId == 0 ? String.Empty : BigIntToShortHelper.BigToShortString((long)(m_InitHp - m_InitHitHp), "\n", BigIntToShortHelper.ShortType.ShortLine);
		}

		private long CalReward()
		{
			int prestigeId = DataClassHandler<GameData>.data.prestiges;
			int bonusFactor = TDPrestigesTable.GetData(prestigeId).bonusFactor;
			// Truncated hp times the current prestige's bonus factor: hp 30.7 and factor 3 give
			// 90.
			return (long)m_InitHp * bonusFactor;
		}
	}
}
