/*
 * A pooled skill effect that reads its damage and lifetime from the skill's upgrade data on enable
 * and damages enemies it touches. Non-single skills call DoAttack every m_AtrtackSpace seconds
 * while IsEnableAttack allows it, then recycle when the lifetime ends.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class SkillBase : PoolObjectComponent
    {
		[SerializeField]
		protected SkillType m_SkillType;
		[SerializeField]
		protected float m_AtrtackSpace;
		protected float m_DamagerValue;
		protected float m_DurationValue;

		[SerializeField]
		private bool m_IsSingleSkill;
		private long m_FrameCount;

		protected long frameCount
		{
			get
			{
				return this.m_FrameCount;
			}
		}

		private float m_DurationTimer;
		private float m_ReleasingTimer;

		protected virtual void OnEnable()
		{
			SkillUpgradeHandler skill = DataClassHandler<GameData>.data.GetSkillHandler(m_SkillType) as SkillUpgradeHandler;
			this.m_DamagerValue = skill.effectValue;
			// Lifetime runs 0.3 s past the configured duration; a single skill whose duration is
			// -1 attacks once here, since Update never runs timers for single skills.
			this.m_DurationValue = skill.duration + 0.3f;

			if (this.m_IsSingleSkill && skill.duration == - 1)
			{
				DoAttack();
			}
		}

		protected virtual void Update()
		{
			if (this.m_IsSingleSkill)
			{
				return;
			}

			this.m_DurationTimer += Time.deltaTime;
			this.m_ReleasingTimer += Time.deltaTime;

			if (this.m_DurationTimer >= this.m_DurationValue)
			{
				this.OnRecyle();
			}
			else
			{
				// -1 turns off periodic attacks; the skill then damages only through triggers
				// until it expires.
				if (m_AtrtackSpace == -1f)
				{
					return;
				}

				this.m_FrameCount ++;

				if (this.m_ReleasingTimer >= this.m_AtrtackSpace)
				{
					this.m_ReleasingTimer = 0;
					if (IsEnableAttack())
					{
						this.DoAttack();

						if (this.m_IsSingleSkill)
						{
							this.OnRecyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false here, so this class alone never calls DoAttack from Update.
		/// </summary>
		protected virtual bool IsEnableAttack()
		{
			return false;
		}

		protected virtual void DoAttack()
		{
		}

		protected virtual void OnRecyle()
		{
			// Zeroes the timers so the pooled instance starts fresh, and clears child particles
			// before recycling.
			m_DamagerValue = 0;
			m_DurationValue = 0;
			this.m_FrameCount = 0;
			this.m_DurationTimer = 0;
			this.m_ReleasingTimer = 0;

			ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particles.Length; i++)
			{
				particles[i].Clear();
			}

            GameObjectPoolMgr.S.Recycle(this.gameObject);
		}

		public override void OnReset2Cache()
		{
		}

		protected virtual void OnTriggerEnter2D(Collider2D other)
		{
			EnermyBase enermy = other.GetComponent<EnermyBase>();
			if (enermy != null)
			{
				enermy.Hit(m_DamagerValue);
			}
		}
	}
}
