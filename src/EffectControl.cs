/*
 * Preloads effect prefabs into named object pools and spawns pooled effects at requested
 * positions, parenting most of them under this singleton's transform. InitEffectControl must run
 * first: it stores the ResLoader, and Init then loads each fixed effect prefab plus every Player
 * skill effect from TDUpgradeItemTable, so later Allocate calls by key can find a pool. Most spawn
 * methods allocate by key, stop when the pool returns null, attach a ParticleCtrller and then
 * place the object. Three serialized LineRenderers (direction, retry and guide) are shown, hidden
 * and given two endpoints through the line API.
 */
using DG.Tweening;
using Ixberex;
using System.Linq;
using UnityEngine;

namespace SydaTia.Game
{
	public class EffectControl : TMonoSingleton<EffectControl>
	{
        /// <summary>
        /// Assigned by InitEffectControl and used by every LoadSync in Init, so it must be set
        /// before Init runs.
        /// </summary>
        ResLoader m_Loader;
		[SerializeField]
		private LineRenderer m_LineDirection;
		[SerializeField]
		private LineRenderer m_LineRetry;
		[SerializeField]
		private LineRenderer m_LineGuide;

		#region System Functions

		#region Public Functions

		/// <summary>
		/// The loader is stored before Init is called because Init loads every prefab through it.
		/// </summary>
		public void InitEffectControl(ResLoader loader)
        {
			Log.i("InitEffectControl.");
            m_Loader = loader; 
            Init();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Each prefab is loaded synchronously and registered under a string key; that same key is
        /// what callers must later pass to Allocate or PlayEffect.
        /// </summary>
        void Init()
        {
			//Default Create
			GameObject obj;
            //Bullet
            obj = m_Loader.LoadSync("Bomb0") as GameObject;
			GameObjectPoolMgr.S.AddPool("Bomb0", obj, 50, 20);

			obj = m_Loader.LoadSync("Bomb1") as GameObject;
			GameObjectPoolMgr.S.AddPool("Bomb1", obj, 50, 20);

			obj = m_Loader.LoadSync("Bomb2") as GameObject;
			GameObjectPoolMgr.S.AddPool("Bomb2", obj, 50, 20);

			obj = m_Loader.LoadSync("Bomb3") as GameObject;
			GameObjectPoolMgr.S.AddPool("Bomb3", obj, 50, 20);

	        //Enermy dead
	        obj = m_Loader.LoadSync("efff_die") as GameObject;
	        GameObjectPoolMgr.S.AddPool("efff_die", obj, 50, 20);

            obj = m_Loader.LoadSync("FireworkRed") as GameObject;
            GameObjectPoolMgr.S.AddPool("FireworkRed", obj, 5, 2);
	
			obj = m_Loader.LoadSync("TouchEffect") as GameObject;
			GameObjectPoolMgr.S.AddPool("TouchEffect", obj, 50, 20);

			obj = m_Loader.LoadSync("ExplosionFireballFire") as GameObject;
			GameObjectPoolMgr.S.AddPool("ExplosionFireballFire", obj, 50, 20);

			obj = m_Loader.LoadSync("eff_Health") as GameObject;
			GameObjectPoolMgr.S.AddPool("eff_Health", obj, 30, 5);

	        obj = m_Loader.LoadSync("Plane_LevelUpEff") as GameObject;
	        GameObjectPoolMgr.S.AddPool("Plane_LevelUpEff", obj, 30, 5);

			//SnowWrop
			obj = m_Loader.LoadSync("SnowWropPrefab") as GameObject;
			GameObjectPoolMgr.S.AddPool("SnowWropPrefab", obj, 200, 50);

			obj = m_Loader.LoadSync("Snow_Trail_New") as GameObject;
			GameObjectPoolMgr.S.AddPool("Snow_Trail_New", obj, 1000, 50);

// Skill
			var skillEffs = from data in TDUpgradeItemTable.dataList where data.belong == "Player" select data;
			string[] skillName = skillEffs.Select(data => data.effectName).ToArray();
			foreach(var curName in skillName)
			{
				// Rows with a null or empty effectName are skipped, so they get no pool.
				if(!string.IsNullOrEmpty(curName))
				{	
					obj = m_Loader.LoadSync(curName) as GameObject;
					GameObjectPoolMgr.S.AddPool(curName, obj, 10, 5);
				}
			}
		}

		/// <summary>
		/// Clear runs before Play so particles left over from the object's previous pooled use are
		/// removed before it restarts under this transform at the new position.
		/// </summary>
		void PlayParticleSystem(GameObject p, Vector3 position)
		{
			var particle = p.GetComponent<ParticleSystem>();
			particle.Clear();

			particle.transform.SetParent(transform);
			particle.transform.position = position;
			particle.Play();
		}

        /// <summary>
        /// Estimates how long a particle system plays, in seconds. Example: start delay 0.5,
        /// lifetime 2 and duration 3 give 2.5 without rate-over-distance emission, and 0.5 + max(3,
        /// 2) = 3.5 with it.
        /// </summary>
        float ParticleSystemLength(ParticleSystem ps)
        {
            float length = 0;

            if (ps.emission.enabled)
            {
                // A looping system has no finite length, so -1 is returned as a marker before any
                // timing is computed.
                if (ps.main.loop)
                {
                    return -1;
                }

                float emitDuration = 0;

                if (ps.emission.rateOverDistanceMultiplier <= 0)
                {
                    emitDuration = ps.main.startDelayMultiplier + ps.main.startLifetimeMultiplier;
                }
                else
                {
                    emitDuration = ps.main.startDelayMultiplier + Mathf.Max(ps.main.duration, ps.main.startLifetimeMultiplier);
                }

                // Because length starts at 0, a negative emitDuration gives 0, which is also the
                // result when emission is disabled.
                if (emitDuration > length)
                {
                    length = emitDuration;
                }
            }

            return length;
        }

		#endregion

		#endregion

		#region API

        public void SwitchDirectionLine(bool state)
		{
            if(m_LineDirection != null)
			    m_LineDirection.gameObject.SetActive(state);
		}

		/// <summary>
		/// This also activates the line, so callers do not need to call SwitchDirectionLine(true)
		/// first.
		/// </summary>
		public void SetLinePoint(Vector3 p1, Vector3 p2)
		{
            if (m_LineDirection != null)
            {
                m_LineDirection.gameObject.SetActive(true);
                m_LineDirection.SetPosition(0, p1);
                m_LineDirection.SetPosition(1, p2);
            }
		}

		/// <summary>
		/// Unlike the Play methods, the object is neither parented nor positioned here, so the
		/// caller has to place it.
		/// </summary>
		public GameObject AllocateSkillEffect(string skillName)
        {
            var p = GameObjectPoolMgr.S.Allocate(skillName);
			p.AddMissingComponent<ParticleCtrller>();
			return p;
        }

		/// <summary>
		/// The ParticleCtrller is attached only when autoRecyle is true. The caller gets no
		/// reference to the spawned object.
		/// </summary>
		public void PlayEffect(string name, bool autoRecyle = false)
        {
			var p = GameObjectPoolMgr.S.Allocate(name);
			if (p == null)
			    return;
            if (autoRecyle)
                p.AddMissingComponent<ParticleCtrller>();
            p.transform.SetParent(transform);
        }

		/// <summary>
		/// The world position is set before SetParent, and the one-argument SetParent keeps world
		/// position, so the effect stays at pos after reparenting.
		/// </summary>
		public void PlayEffect(string name, Vector3 pos, bool autoRecyle = false)
        {
			var p = GameObjectPoolMgr.S.Allocate(name);
            if (p == null)
                return;
            p.transform.position = pos;

			if(autoRecyle)
                p.AddMissingComponent<ParticleCtrller>();

            p.transform.SetParent(transform);
        }

		/// <summary>
		/// The outputs are left unchanged when the line is missing or has fewer than two points, so
		/// callers should preset p1 and p2.
		/// </summary>
		public void GetLinePoint(ref Vector3 p1, ref Vector3 p2)
		{
			if (m_LineDirection != null && m_LineDirection.positionCount > 1)
			{
				p1 = m_LineDirection.GetPosition(0);
				p2 = m_LineDirection.GetPosition(1);
			}
		}

        /// <summary>
        /// Copies the direction line's two endpoints into the retry line but leaves it hidden;
        /// SwitchTmpLine(true) shows it later.
        /// </summary>
        public void SetTmpLinePoint()
        {
            if (m_LineDirection != null && m_LineRetry != null)
            {
                if (m_LineDirection.positionCount > 1)
                {
                    m_LineRetry.gameObject.SetActive(false);

                    m_LineRetry.SetPosition(0, m_LineDirection.GetPosition(0));
                    m_LineRetry.SetPosition(1, m_LineDirection.GetPosition(1));
                }
            }
        }

        public void SwitchTmpLine(bool state)
        {
            if(m_LineRetry != null)
			    m_LineRetry.gameObject.SetActive(state);
        }

		/// <summary>
		/// The points are written before the line is activated, so the guide appears with its new
		/// endpoints.
		/// </summary>
		public void SetGuideLinePoint(Vector3 p1, Vector3 p2)
		{
            if (m_LineGuide != null)
            {
                m_LineGuide.SetPosition(0, p1);
                m_LineGuide.SetPosition(1, p2);

                m_LineGuide.gameObject.SetActive(true);
            }
		}

        public void SwitchGuideLine(bool state)
        {
            if (m_LineGuide != null)
                m_LineGuide.gameObject.SetActive(state);
        }
        #endregion

        #region public api

        /// <summary>
        /// Spawns an effect that flies from the world point src to des, where des is read in
        /// trs.parent's local space because the effect is parented there and moved with
        /// DOLocalMove.
        /// </summary>
        public void PlayGetBigCoinsEffect(Transform trs, Vector3 src,Vector3 des, System.Action callback = null, float duration = 0.5f)
        {
			GameObject effect = GameObjectPoolMgr.S.Allocate("Eff_DiamondBigGet");

            // When the pool yields nothing, the callback still runs immediately so callers waiting
            // on it can continue.
            if (effect == null)
            {
                callback?.Invoke();
                return;
            }

            var ctrller = effect.AddMissingComponent<ParticleCtrller>();
            // SetMaxTimeUseless is paired with ResetMaxTimeUseful in the move tween's completion
            // handler below.
            ctrller.SetMaxTimeUseless();

            effect.transform.SetParent(trs.parent);
            effect.transform.position = src;
            effect.transform.localScale = Vector3.one;

            // Both tweens wait 0.5 s and then run for duration. With the default 0.5, the effect
            // reaches des at half scale 1 s after the call.
            effect.transform.DOScale(Vector3.one * 0.5f, duration).SetDelay(0.5f);

            effect.transform.DOLocalMove(des, duration).SetDelay(0.5f).OnComplete(() => {

                // The callback runs before ResetMaxTimeUseful, within the same completion.
                callback?.Invoke();
                effect.GetComponent<ParticleCtrller>().ResetMaxTimeUseful();
            });

        }

        public void PlayHitEffect(Vector3 pos)
        {
            var p = GameObjectPoolMgr.S.Allocate("p_Correct");
            if (p == null)
                return;

            p.AddMissingComponent<ParticleCtrller>();

            p.transform.SetParent(transform);
            p.transform.position = pos;
            p.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The pool key is built from the word; for example, "Great" allocates "p_eff_Great".
        /// </summary>
        public void PlayWordEffect(string word, Vector3 pos)
        {
            var p = GameObjectPoolMgr.S.Allocate("p_eff_" + word);
            if (p == null)
                return;

            p.AddMissingComponent<ParticleCtrller>();

            p.transform.SetParent(transform);
            // The effect is raised above and shifted toward the viewer; for example, pos (1, 0, 0)
            // becomes (1, 2, -1.5).
            p.transform.position = pos + Vector3.up*2f + Vector3.back*1.5f;
            p.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Returns null when the pool yields nothing. Otherwise the callback is stored on the
        /// ParticleCtrller as overCallback.
        /// </summary>
        public ParticleCtrller PlayBingoEffect(Vector3 pos, string name = "p_boom", System.Action callback = null)
        {
            var p = GameObjectPoolMgr.S.Allocate(name);
            if (p == null)
                return null;

            //track to disable the gameobject when effect is over
            var ctrller = p.AddMissingComponent<ParticleCtrller>();
            ctrller.overCallback = callback;

            p.transform.SetParent(transform);
            p.transform.position = pos;
            p.transform.localScale = Vector3.one;

            return p.GetComponent<ParticleCtrller>();
        }

        /// <summary>
        /// Change effect pos to Vector3(pos.x, Botton, 0f)
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="name"></param>
        public void PlaySplashEffect(Vector3 pos, string name)
        {
            var p = GameObjectPoolMgr.S.Allocate(name);
            if (p == null)
                return;

            p.AddMissingComponent<ParticleCtrller>();

            p.transform.SetParent(transform);

			// Only x is taken from pos; y is fixed at -7 and z at 0.
			p.transform.position = new Vector3(pos.x, -7f, 0f);
        }

		public void PlayBombEffect(Vector3 pos, string name)
        {
			var p = GameObjectPoolMgr.S.Allocate(name);

			if (p == null)
			    return;

			p.AddMissingComponent<ParticleCtrller>();

			p.transform.SetParent(transform);
			p.transform.position = pos;
        }

        /// <summary>
        /// The effect is placed at the world origin under GameplayMgr.S.trsRootEffect rather than
        /// this transform, and CallWithDelay returns it to its pool one second later.
        /// </summary>
        public void PlayScreenSkill()
        {
            var trsEff = GameObjectPoolMgr.S.Allocate("HoldDamSkillEffect");
            trsEff.transform.SetParent(GameplayMgr.S.trsRootEffect);
            trsEff.transform.position = Vector3.zero;

            this.CallWithDelay(delegate   ()
            {
                GameObjectPoolMgr.S.Recycle(trsEff);
            }, 1f);
        }

        /// <summary>
        /// The effect is placed under GameplayMgr.S.trsRootEffect, with its world position and
        /// Euler rotation taken directly from the arguments. No ParticleCtrller is attached and no
        /// delayed recycle is scheduled here.
        /// </summary>
        public void PlayLineSkill(Vector3 pos, Vector3 rotation)
        {
            GameObject trsEff = GameObjectPoolMgr.S.Allocate("RaySkillEffect");
            trsEff.transform.SetParent(GameplayMgr.S.trsRootEffect);
            trsEff.transform.position = pos;
            trsEff.transform.eulerAngles = rotation;
        }

        public void PlayHealthEffect(Vector3 pos, string name)
        {
			var p = GameObjectPoolMgr.S.Allocate(name);
			if (p == null)
				return;

			p.AddMissingComponent<ParticleCtrller>();
			p.transform.SetParent(transform);
			// localPosition is set after parenting, so pos is relative to this transform, unlike
			// the other Play methods, which set a world position.
			p.transform.localPosition = pos;
        }

        #endregion
    }
}
