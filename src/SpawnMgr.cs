/*
 * Runs the wave loop of a tap-shooter scene: it works out how many enemies of each of four tiers a
 * wave gets, spawns them and bosses from the object pool, and counts them down until the level
 * completes. Per-wave damage and attack-speed curves from the tower config table feed both the
 * enemy budget and the wave HP bar. Taps on the playfield fire pooled bullets at the nearest
 * enemies, while taps on UI only play a click sound. Handlers registered in OnSingletonInit react
 * to care-package events with coin bursts, boosts, freezes, explosions and critical-tap charges,
 * and these share the boost multipliers and the critical-tap counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;
using Ixberex;
using EventSystem = Ixberex.EventSystem;

namespace SydaTia.Game
{
    public class SpawnMgr : TSingleton<SpawnMgr> 
    {
        /// <summary>
        /// Half the screen width in world units, set in OnSingletonInit; spawn positions use 70% of
        /// it either side of zero.
        /// </summary>
        private float m_MaxPosX;
        private float m_MaxPoxY;
        private const float TOUCH_RANGE = 10;
        private const float MinAttSpeed = 0.15f;
        /// <summary>
        /// Tap counter that cycles 0..10; the tap that wraps it back to 0 fires the strong volley.
        /// </summary>
        private int m_TouchCount;

        private int m_CloudPosId;
        /// <summary>
        /// Enemy count per tier (index = enemy id 0..3) chosen for the current wave.
        /// </summary>
        private List<int> m_AvaliableEnermy = new List<int>();
        /// <summary>
        /// Live enemies per tier, raised by SpawnEnemy and lowered by RemoveEnemy, so
        /// ReStartCreateEnermy can respawn exactly what is still alive.
        /// </summary>
        private List<int> m_CacheEnermy = new List<int>();
        /// <summary>
        /// Wave HP target built from the enemy budget in StartCreateEnermy; CurrentWaveHpPer
        /// divides the accumulated hits by it.
        /// </summary>
        private double m_TotalWaveHp;
        public double CurrentWaveHpPer { get { return m_CurrentWaveHp / m_TotalWaveHp; } }
        private double m_CurrentWaveHp;
        /// <summary>
        /// Number of enemies alive; reaching zero in RemoveEnemy completes the level.
        /// </summary>
        private int m_EnermyCount;
        private float m_MinSpeedSpawn = 0.1f;//enermy speed max
        private float m_MinAttSpeed = 0.15f; //bullect  speed min

        /// <summary>
        /// Gold multiplier from the timed boost: 10 while boost time remains, otherwise 1.
        /// </summary>
        private int m_BoostRate = 1;
        /// <summary>
        /// Gold multiplier from a boost care package, reset to 1 when its timer fires.
        /// </summary>
        private int m_BoostCareRate = 1;
        private Vector3 m_FlyCoinTarget = Vector3.zero;
        private Vector3 m_FlyTapTarget = Vector3.zero;

        /// <summary>
        /// Remaining taps that are forced to be strong volleys, granted by the critical-tap care
        /// package.
        /// </summary>
        private int m_CareCriticTap = 0;
        private GameData m_GameData;

        public float MaxPoxX { get { return m_MaxPosX; } }
        
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            // Each care-package event is routed to its own handler below; the arguments arrive as
            // an object array and are parsed from strings.
            EventSystem.S.Register<EventID>(EventID.UpdateBoostTime, UpdateBoostTime);
            EventSystem.S.Register<EventID>(EventID.CareTypeCriticTap, CareTypeCriticTap);
            EventSystem.S.Register<EventID>(EventID.CareTypeBoost, CareTypeBoost);
            EventSystem.S.Register<EventID>(EventID.CareTypeFreeze, CareTypeFreeze);
            EventSystem.S.Register<EventID>(EventID.CareTypeExplosion, CareTypeExplosion);
            EventSystem.S.Register<EventID>(EventID.CareTypeCoin, CareTypeCoin);
            // Cached before any wave starts, since StartCreateEnermy reads the wave number from
            // it.
            m_GameData = Ixberex.DataClassHandler<GameData>.data;
            m_MaxPosX = GameCamMgr.S.ScreenWidth / 2;
            m_MaxPoxY = GameCamMgr.S.ScreenHeight / 2;
            EasyTouch.On_TouchStart += OnTouchStart;
        }

        private void UpdateBoostTime(int key, params object[] para)
        {
            // para[0] is the remaining boost time; any positive value turns on the tenfold rate,
            // zero or less turns it off.
            int t = int.Parse(para[0].ToString());
            m_BoostRate = t <= 0 ? 1 : 10;
        }

        private void CareTypeBoost(int key, params object[] para)
        {
            // para[0] is the multiplier and para[1] the duration passed to the timer that puts the
            // rate back to 1.
            m_BoostCareRate = int.Parse(para[0].ToString());
           float t = float.Parse(para[1].ToString());
            Timer.S.Post2Scale((count) => { m_BoostCareRate = 1; }, t);
        }

        private void CareTypeCriticTap(int key, params object[] para)
        {
            Vector3 startPos = Helper.String2Vector3(para[1].ToString());
            // A pooled marker flies from the package position to the tap target over half a
            // second.
            GameObject go = GameObjectPoolMgr.S.Allocate("FlyCare");
            go.transform.SetParent(GameplayMgr.S.trsRootEntity);
            go.transform.position = startPos;
            // The charges in para[0] are granted only when the flight finishes, so taps during the
            // flight still use the normal cycle.
            go.transform.DOMove(m_FlyTapTarget, 0.5f).OnComplete(() => { GameObjectPoolMgr.S.Recycle(go);m_CareCriticTap = int.Parse(para[0].ToString()); });
        }

        private void CareTypeFreeze(int key, params object[] para)
        {
            // Sends 0 to start the freeze and, after para[0] seconds, 1 to end it.
            float t = float.Parse(para[0].ToString());
            EventSystem.S.Send(EventID.CareTypeFreezeEnermy,0);
            Timer.S.Post2Scale((count) => { EventSystem.S.Send(EventID.CareTypeFreezeEnermy, 1); }, t);
        }

        private void CareTypeExplosion(int key, params object[] para)
        {
            // Parsed as an int and then widened, so a fractional multiplier string would fail to
            // parse.
            float multiplier = int.Parse(para[0].ToString());
            Vector3 center = Helper.String2Vector3(para[1].ToString());
            double highestDmg = TowerMgr.S.GetHighestDmg();
            // Every enemy with a collider within radius 1 of the center takes the highest tower
            // damage times the multiplier; e.g. 200 damage and multiplier 3 deal 600 each.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(center, 1);
            for (int i=0;i<colliders.Length;i++)
            {
                EnermyBase enermy = colliders[i].gameObject.GetComponent<EnermyBase>();
                if(enermy)
                {
                    enermy.Hit(highestDmg * multiplier);
                }
            }
        }

        private void CareTypeCoin(int key, params object[] para)
        {
         Vector3 pos =Helper.String2Vector3(para[0].ToString());
            // Gold is added here without boost multipliers, so the coin burst is called with
            // addRealCoin false to avoid adding it a second time.
            CreateCoins(pos, 8, TowerMgr.S.CalHighestUpgradePrice(),false);
            Ixberex.DataClassHandler<GameData>.data.AddGoldCount(TowerMgr.S.CalHighestUpgradePrice());
        }

        public void SetFlyCoinTargetPos(Vector3 pos)
        {
            m_FlyCoinTarget = pos;
        }

        public void SetTapPos(Vector3 pos)
        {
            m_FlyTapTarget = pos;
        }

        /// <summary>
        /// Adds reward times both boost rates to gold and bank share, then animates count coins;
        /// e.g. reward 50 with boost 10 and care rate 2 adds 1000.
        /// </summary>
        public void CreateCoins(Vector3 pos,int count,long reward=0,bool addRealCoin=true)
        {
            if(addRealCoin)
            Ixberex.DataClassHandler<GameData>.data.AddGoldCount(reward * m_BoostRate * m_BoostCareRate);
            if (addRealCoin) Ixberex.DataClassHandler<GameData>.data.AddBankShare(reward * m_BoostRate * m_BoostCareRate);

            for (int i = 0; i < count; i++)
            {
                GameObject go = GameObjectPoolMgr.S.Allocate("FlyCoins");
                go.transform.parent = GameplayMgr.S.trsRootEntity;
                go.transform.position = pos;
                // Each coin first scatters by a random offset drawn from the OFFECT_POS table on
                // each axis.
                float x = Define.OFFECT_POS[RandomHelper.Range(0, Define.OFFECT_POS.Length)];
                float y = Define.OFFECT_POS[RandomHelper.Range(0, Define.OFFECT_POS.Length)];
                go.transform.DOMove(pos + new Vector3(x, y, 0), 0.8f).SetEase(Ease.OutCubic).OnComplete(() => {
                    // The target field is read when the scatter ends, so a target moved by
                    // SetFlyCoinTargetPos in the meantime is honoured.
                    go.transform.DOMove(m_FlyCoinTarget, 0.3f).OnComplete(() => {
                                // One OnCoinsAdd event per coin, sent on arrival rather than when
                                // the gold is added.
                                EventSystem.S.Send(EventID.OnCoinsAdd);
                                AudioMgr.S.PlaySound("coin");
                                GameObjectPoolMgr.S.Recycle(go);
                        });                
                });
             
            }
        }

        /// <summary>
        /// Same scatter-then-fly animation toward an explicit target, with no gold change and no
        /// OnCoinsAdd event.
        /// </summary>
        public void CreateCoins(Vector3 pos, Vector3 target, int count)
        {
          
            for (int i = 0; i < count; i++)
            {
                GameObject go = GameObjectPoolMgr.S.Allocate("FlyCoins");
                go.transform.parent = GameplayMgr.S.trsRootEntity;
                go.transform.position = pos;
                float x = Define.OFFECT_POS[RandomHelper.Range(0, Define.OFFECT_POS.Length)];
                float y = Define.OFFECT_POS[RandomHelper.Range(0, Define.OFFECT_POS.Length)];
                go.transform.DOMove(pos + new Vector3(x, y, 0), 0.8f).SetEase(Ease.OutCubic).OnComplete(() => {
                    go.transform.DOMove(target, 0.3f).OnComplete(() => {                       
                        AudioMgr.S.PlaySound("coin");                
                        GameObjectPoolMgr.S.Recycle(go);
                    });
                });

            }
        }

        private void OnTouchStart(Gesture ges)
        {
            // Touches over UI never shoot; they are only checked for buttons and toggles to play
            // the click sound.
            if(ges.isOverGui || ges.IsOverUIElement())
            {
                UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
                PointerEventData eventData = new PointerEventData(eventSystem);
                eventData.position = ges.position;
                List<RaycastResult> reslut = new List<RaycastResult>();
                reslut.Clear();
                eventSystem.RaycastAll(eventData, reslut);
                // The sound plays once per Button or Toggle hit, so stacked controls under one
                // touch can play it more than once.
                for (int i = 0; i < reslut.Count; i++)
                {
                    if (reslut[i].gameObject.GetComponent<Button>() || reslut[i].gameObject.GetComponent<Toggle>())
                    {
                        AudioMgr.S.PlaySound(SoundButton.defaultClickSound);
                    }
                }
            }
            else
            {
                Ray inputRay = GameCamMgr.S.gameplayCamera.ScreenPointToRay(ges.position);
                // The effect and the bullet use the touch point projected at depth 15.
                EffectControl.S.PlayEffect("TouchEffect", ges.GetTouchToWorldPoint(15), true);
                // A tap that opens a care package is consumed by it and fires no bullet.
                if (!CheckCarePackage(inputRay))
                {
                    CreateTouchBullect(ges.GetTouchToWorldPoint(15));
                }
            }
        }

        private bool CheckCarePackage(Ray ray)
        {
            // Only the first 2D collider along the ray is checked, so a package behind another
            // collider is not picked up.
            RaycastHit2D hit2d = Physics2D.Raycast(ray.origin, ray.direction);
            if(hit2d)
            {
                CarePackageItem item = hit2d.collider.GetComponent<CarePackageItem>();
                if(item)
                {
                    item.GetReward();
                    return true;
                }
            }
            return false;
        }
        public void StartCreateCloud(){
        }

        private void CreateCloud(int count)
        {
            GameObject go = GameObjectPoolMgr.S.Allocate("cloud");
            go.transform.SetParent(GameplayMgr.S.trsRootEntity);
            // Heights cycle through CLOUD_POS in order with up to one unit of random jitter, and
            // each cloud starts 1 to 2 units past the left screen edge at depth 5.
            float posY = Define.CLOUD_POS[m_CloudPosId] + RandomHelper.Range(0f, 1f);
            m_CloudPosId++;
            m_CloudPosId = m_CloudPosId % Define.CLOUD_POS.Length;
            float posX = -GameCamMgr.S.ScreenWidth / 2 - RandomHelper.Range(1f, 2f);
            go.transform.position = new Vector3(posX, posY, 5);
        }

        /// <summary>
        /// Respawns the live counts recorded in m_CacheEnermy; passing false keeps the cache from
        /// being counted twice.
        /// </summary>
        public void ReStartCreateEnermy()
        {
            m_EnermyCount = 0;
            for (int i=0;i<m_CacheEnermy.Count;i++)
            {
                if (m_CacheEnermy[i] >= 0)
                {
                    for (int x = 0; x < m_CacheEnermy[i]; x++)
                    {
                        SpawnEnemy(i,false);
                    }       
                }
            }
        }

        public void StartCreateEnermy()
        {
            // Resets the live count and per-tier cache before the wave's spawns add to them again.
            m_EnermyCount = 0;
            int wave = m_GameData.wave;
            m_AvaliableEnermy.Clear();
           
            m_CacheEnermy = new List<int>(4);
            m_CacheEnermy.Add(0);
            m_CacheEnermy.Add(0);
            m_CacheEnermy.Add(0);
            m_CacheEnermy.Add(0);

            // Waves 9, 19, 29 and so on are boss waves, matching IsBossWave; they spawn no tier
            // enemies and leave the wave HP values unchanged.
            if (wave % 10 == 9 && wave != 0)
            {
                SpwanBoss();
            }
            else {
                m_AvaliableEnermy = GetAvailableEnemies(wave);

                long totalHit = 0;
                for (int j = 0; j < m_AvaliableEnermy.Count; j++)
                {
                    // The list index doubles as the enemy id, so table row j must describe tier j.
                    totalHit += m_AvaliableEnermy[j] * TDEnermyTable.GetData(j).fullHit;
                    if (m_AvaliableEnermy[j] != 0)
                    {
                        for (int x = 0; x < m_AvaliableEnermy[j]; x++)
                        {
                            SpawnEnemy(j);
                        }
                    }
                }
                
                double minSpeedDmg = GetAttDamageAppliedByMinSpeed(wave);
                // E.g. min-speed damage 40, total fullHit 50 and difficulty factor 1.5 give a wave
                // HP of 3000.
                m_TotalWaveHp = minSpeedDmg * totalHit * PrestigesMgr.S.GetDifficultyFactor();
                m_CurrentWaveHp = 0;
                EventSystem.S.Send(EventID.UpdateWaveHp);

            }
        }

        /// <summary>
        /// Adds dealt damage to the wave HP bar and notifies listeners so it redraws.
        /// </summary>
        public void AddCurrentWaveHp(double hp)
        {
            m_CurrentWaveHp +=hp;
            EventSystem.S.Send(EventID.UpdateWaveHp);
        }

        /// <summary>
        /// Spawns one pooled enemy of the given tier at a random spot above the screen and counts
        /// it as alive.
        /// </summary>
        public EnermyBase SpawnEnemy(int enermyId,bool addCashEnermy=true)
        {
            GameObject enermy = GameObjectPoolMgr.S.Allocate("Enermy");
            enermy.transform.SetParent(GameplayMgr.S.trsRootEntity);
            enermy.transform.position = GetRandomSpawnPos();
            EnermyBase enermyBase = enermy.GetComponent<EnermyBase>();
            enermyBase.InitValue(enermyId);
            m_EnermyCount++;
            if(addCashEnermy)
            m_CacheEnermy[enermyId]++;
            return enermyBase;
        }

        public void RemoveEnemy(int enermyId)
        {
            switch (enermyId)
            {
                case 0:
                    CommandMgr.S.AddCommanderXp(CommanderXpType.KILLING_ENEMY_TIER_1);
                    break;
                case 1:
                    GameCamMgr.S.ShakeExtraOnce(1f, 1, 0.2f);
                    CommandMgr.S.AddCommanderXp(CommanderXpType.KILLING_ENEMY_TIER_2);
                    break;
                case 2:
                    GameCamMgr.S.ShakeExtraOnce(1f, 1, 0.2f);
                    CommandMgr.S.AddCommanderXp(CommanderXpType.KILLING_ENEMY_TIER_3);
                    break;
                case 3:
                    GameCamMgr.S.ShakeExtraOnce(1f, 1, 0.2f);
                   CommandMgr.S.AddCommanderXp(CommanderXpType.KILLING_ENEMY_TIER_4);
                    break;
            }
            m_EnermyCount--;
            int count = m_CacheEnermy[enermyId];
            count--;
            // The clamp keeps the tier cache at zero or above even if removals outnumber recorded
            // spawns.
            count = Mathf.Clamp(count, 0, int.MaxValue);
            m_CacheEnermy[enermyId]=count;
            // Uses the live count, not the cache, so a boss wave (count set to 1 in SpwanBoss)
            // ends after one removal.
            if (m_EnermyCount <= 0)
            {
                LevelMgr.S.LevelComplete();
            }
        }

        /// <summary>
        /// When the raw attack speed falls below 0.15, damage is scaled up by the same ratio; e.g.
        /// damage 100 at speed 0.1 becomes 150, then truncated to a whole number.
        /// </summary>
        public long GetAttDamageAppliedByMinSpeed(long wave)
        {
            double minSpeed = MinAttSpeed;
            double att = GetAttDamageValue(wave);
            double speed = GetAttSpeedValue(wave);
            if (speed < minSpeed)
                att = att * (minSpeed / speed);
            return (long)att;
        }

        /// <summary>
        /// Breaks the wave's hit budget into tier counts greedily, largest tier first, then adds
        /// extra lower-tier enemies per higher-tier enemy through the ShapeOnScreenRatio factors.
        /// </summary>
        List<int> GetAvailableEnemies(int wave)
        {
            List<int> availableEnemies = new List<int>(4);
            availableEnemies.Add(0);
            availableEnemies.Add(0);
            availableEnemies.Add(0);
            availableEnemies.Add(0);
            // Both names refer to the same list of four zeros.
            List<int> enemiesOnScreen = availableEnemies;
            if (wave == 0)
            {
                // Wave 0 is fixed at ten tier-0 enemies and skips the budget.
                enemiesOnScreen[0] = 10;
                return enemiesOnScreen;
            }
            // The cast truncates before doubling; e.g. a total hit of 80.7 gives a budget of 160.
            int totalHit = (int)GetWaveTotalHit(wave) * 2;
            int level3Count = totalHit / TDEnermyTable.GetData(3).spawningHit;
            enemiesOnScreen[3] = level3Count;
            // Each tier takes as many enemies as fit and passes the remainder down; e.g. a budget
            // of 160 with tier-3 cost 70 gives two tier-3 enemies and leaves 20.
            totalHit = totalHit - level3Count * TDEnermyTable.GetData(3).spawningHit;

            int level2Count = totalHit / TDEnermyTable.GetData(2).spawningHit;
            enemiesOnScreen[2] = level2Count + level3Count * Define.ShapeOnScreenRatio[2];
            totalHit = totalHit - level2Count * TDEnermyTable.GetData(2).spawningHit;
            int level1Count = totalHit / TDEnermyTable.GetData(1).spawningHit;
            enemiesOnScreen[1] = level1Count + level2Count * Define.ShapeOnScreenRatio[0] + level3Count * Define.ShapeOnScreenRatio[0] * 4;
            totalHit = totalHit - level1Count * TDEnermyTable.GetData(1).spawningHit;
            // Whatever remains below the tier-0 cost is dropped.
            int level0Count = totalHit / TDEnermyTable.GetData(0).spawningHit;
            enemiesOnScreen[0] = level0Count + level1Count * Define.ShapeOnScreenRatio[0] + level2Count * Define.ShapeOnScreenRatio[0] * 4 + level3Count * Define.ShapeOnScreenRatio[0] * 4 * 4;

            return enemiesOnScreen;
        }

        /// <summary>
        /// Tier-0 move time times four divided by the clamped attack speed; e.g. move time 3 at
        /// speed 0.15 gives 80.
        /// </summary>
        public double GetWaveTotalHit(long wave)
        {
            double bulletSpeed = GetAttSpeedAppliedByMinSpeed(wave);
            // The speed was already raised to at least 0.15 by GetAttSpeedAppliedByMinSpeed, and
            // this clamp keeps it at least 0.1.
            if (bulletSpeed < m_MinSpeedSpawn)
            {
                bulletSpeed = m_MinSpeedSpawn;
            }
            return (TDEnermyTable.GetData(0).moveTime * 4 * 1f) / bulletSpeed;
        }

        /// <summary>
        /// Damage grows linearly within each milestone segment, starting from the previous
        /// segment's last value; waves 0 and 1 return 1.
        /// </summary>
        public long GetAttDamageValue(long wave)
        {
            long result = 0;

            if (wave <= 1)
            {
                return 1;
            }
            if (wave <= TDTowerConfigTable.GetData(0).mileStone)
            {
                // E.g. damageFactor 5 at wave 4 within the first milestone gives 20.
                result = (long)(wave * TDTowerConfigTable.GetData(0).damageFactor);
            }
            else
            {
                // Segments are searched in table order, and a wave past the last milestone matches
                // none and returns 0.
                for (int i = 1; i < TDTowerConfigTable.count; i++)
                {
                    if (wave <= TDTowerConfigTable.GetData(i).mileStone && wave > TDTowerConfigTable.GetData(i - 1).mileStone)
                    {
                        // E.g. previous milestone 10 ending at 50, factor 8, wave 13: (13 − 10) ×
                        // 8 + 50 = 74.
                        result = (long)((double)((wave - TDTowerConfigTable.GetData(i - 1).mileStone) * TDTowerConfigTable.GetData(i).damageFactor) + TDTowerConfigTable.GetData(i-1).lastOfIntervalDamValue);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Raw speed raised to at least m_MinAttSpeed (0.15).
        /// </summary>
        public double GetAttSpeedAppliedByMinSpeed(long wave)
        {
            double speed = GetAttSpeedValue(wave);
            if(speed < m_MinAttSpeed)
            {
                speed = m_MinAttSpeed;
            }
            return speed;
        }

        /// <summary>
        /// Speed grows geometrically within each milestone segment, multiplying by speedFactor once
        /// per wave; waves 0 and 1 return 1.
        /// </summary>
        public double GetAttSpeedValue(long wave)
        {
            if (wave <= 1)
            {
                return 1;
            }
            double attackSpeed = 0;
            if (wave <= TDTowerConfigTable.GetData(0).mileStone)
            {
                // E.g. speedFactor 0.9 at wave 3 gives 0.9² = 0.81.
                attackSpeed = Mathf.Pow(TDTowerConfigTable.GetData(0).speedFactor, wave - 1);
            }
            else
            {
                for (int i = 1; i < TDTowerConfigTable.count; i++) {
                    if (wave <= TDTowerConfigTable.GetData(i).mileStone && wave > TDTowerConfigTable.GetData(i - 1).mileStone)
                    {
                        // Continues from the previous segment's last speed; e.g. 0.5 with factor
                        // 0.95 and wave two past the milestone gives 0.45125.
                        attackSpeed = (double)TDTowerConfigTable.GetData(i-1).lastOfIntervalSpeedValue *  Mathf.Pow(TDTowerConfigTable.GetData(i).speedFactor, (wave - TDTowerConfigTable.GetData(i - 1).mileStone));
                        break;
                    }
                }
            }
            // A wave past the last milestone matches no segment and returns 0.
            return attackSpeed;
        }

        public Vector2 GetRandomSpawnPos(bool isBoss=false)
        {
            // x spans the middle 70% of the screen width; normal enemies start 1 to 5 units above
            // m_MaxPoxY, bosses exactly at it.
            float x = RandomHelper.Range(-m_MaxPosX * 0.7f, m_MaxPosX * 0.7f);
            float y = m_MaxPoxY + 1 + RandomHelper.Range(0f, 4f);
            if(isBoss)
            {
                y = m_MaxPoxY;
            }
            return new Vector2(x, y);
        }

        public void CreateBullect(double damage, Vector3 fromPos, EnermyBase enermy,float rotation, string name = "Bullect")
        {
            GameObject bullect = GameObjectPoolMgr.S.Allocate(name);
            bullect.transform.SetParent(GameplayMgr.S.trsRootEntity);
            bullect.transform.position = fromPos;
            // Rotation is about z only, as the game plays in the 2D plane.
            bullect.transform.eulerAngles = new Vector3(0, 0, rotation);
            BullectBase bullectBase = bullect.GetComponent<BullectBase>();
            bullectBase.Shoot(damage,fromPos, enermy);
        }

        public void CreateTouchBullect(Vector3 touchPos)
        {
            AudioMgr.S.PlaySound("shoot");
            // A tap deals 11.5% of the tower tap damage, never less than 1.
            double dmg = 0.115f * TowerMgr.S.GetTapDamage();
            if (dmg < 1)
                dmg = 1;
            m_TouchCount++;
            m_TouchCount = m_TouchCount % 11;
            // A pending critical charge is spent and forces this tap to be the strong volley, and
            // the bullet-count event is skipped for it.
            if (m_CareCriticTap > 0)
            {
                m_CareCriticTap--;
                m_TouchCount = 0;
            }else
            EventSystem.S.Send(EventID.UpdateBullectCount, m_TouchCount);

            bool isMax = m_TouchCount == 0;
            List<EnermyBase> closestEnemies = new List<EnermyBase>();
            // The strong volley shakes the camera and picks up to five different nearest enemies
            // within range 10; a normal tap picks only the single nearest.
            if (isMax)
            {
                GameCamMgr.S.ShakeExtraOnce(1f, 1, 0.2f);             
                Collider2D[] colliders = Physics2D.OverlapCircleAll(touchPos, TOUCH_RANGE);
                for (int i = 0; i < 5; i++)
                {
                    GetCloseEnemyId(colliders, touchPos, closestEnemies,true);
                }
            }
            else
            {
                Collider2D[] colliders = Physics2D.OverlapCircleAll(touchPos, TOUCH_RANGE);
                GetCloseEnemyId(colliders,touchPos, closestEnemies);
            }

            if(closestEnemies.Count==0)
            {
                // With no enemy in range one untargeted bullet flies straight up from the touch
                // point.
                CreateBullect(dmg, touchPos,null, 0, "BullectTouch");
            }else
            {
                // The list is padded to five with its first entry, so a normal tap fires five
                // bullets at the nearest enemy and a volley that found fewer than five repeats the
                // closest.
                int padCount = 5 - closestEnemies.Count;
                for(int i=0;i< padCount;i++)
                {
                    closestEnemies.Add(closestEnemies[0]);
                }              
                for (int i=0;i< closestEnemies.Count;i++)
                {
                    float rotat = 0;
                    if (closestEnemies[i] != null)
                    {
                        // Signed angle from up to the enemy direction around the forward axis, so
                        // the sprite points at its target.
                        rotat = Vector3.up.AngleSigned(closestEnemies[i].transform.position - touchPos, Vector3.forward);
                    }    
                    CreateBullect(dmg, touchPos, closestEnemies[i],rotat, "BullectTouch");
                }
            }          
        }

        /// <summary>
        /// Adds at most one enemy per call, the one nearest by squared distance; in strong-volley
        /// mode enemies already in the list are skipped so repeated calls collect distinct targets.
        /// </summary>
        void GetCloseEnemyId(Collider2D[] colliders,Vector3 touchPos,List<EnermyBase> closestEnemies, bool isMax = false)
        {
            EnermyBase enermyBase;
            float minDistance = float.MaxValue;
            int index = -1;
            for (int i = 0; i < colliders.Length; i++)
            {
                enermyBase = colliders[i].GetComponent<EnermyBase>();
                if (enermyBase != null)
                {
                    float distance = (enermyBase.transform.position - touchPos).sqrMagnitude;
                    if (distance < minDistance)
                    {
                        if(isMax && closestEnemies.Contains(enermyBase))
                        {
                            continue;
                        }
                        minDistance = distance;
                        index = i;
                    }
                } 
            }

            if (index >= 0)
            {
                closestEnemies.Add(colliders[index].GetComponent<EnermyBase>());
            }
        }

        /// <summary>
        /// With the shown branches, every wave gets the SIMPLE boss type.
        /// </summary>
        BossType GetWaveBossType()
        {
            int wave = Ixberex.DataClassHandler<GameData>.data.wave;
            if (wave >= 10 * Define.BOSS_ORDER.Length)
            {
                return BossType.SIMPLE;
            }
            return BossType.SIMPLE;
        }


        /// <summary>
        /// NONE means a regular boss wave, which resets the per-tier cache and sets the live count
        /// to one; an explicit type spawns a boss without touching either counter.
        /// </summary>
        public BossBase SpwanBoss(BossType type=BossType.NONE, double hp=-1)
        {
            if (type == BossType.NONE)
            {
                m_CacheEnermy = new List<int>(4);
                m_CacheEnermy.Add(0);
                m_CacheEnermy.Add(0);
                m_CacheEnermy.Add(0);
                m_CacheEnermy.Add(0);
                m_EnermyCount = 1;
                type = GetWaveBossType();
            }
           // Types not listed in the switch fall back to the Boss1 prefab.
           string prefabName = "Boss1";
            switch (type)
            {
                case BossType.SIMPLE: prefabName = "Boss1";break;
                case BossType.ARMY: prefabName = "Boss2"; break;
                case BossType.BOOM: prefabName = "Boss5"; break;
                case BossType.CLONED: prefabName = "Boss3"; break;
                case BossType.HEALED: prefabName = "Boss7"; break;
                case BossType.CLONEDFAKE: prefabName = "Boss4"; break;
                case BossType.BOMBSUB: prefabName = "Boss6"; break;
                case BossType.HEALTHSUB: prefabName = "Boss8"; break;
            }
            GameObject enermy = GameObjectPoolMgr.S.Allocate(prefabName);
            enermy.transform.SetParent(GameplayMgr.S.trsRootEntity);
            BossBase boss = enermy.GetComponent<BossBase>();
            // Initialised before positioning, and hp −1 is passed through unchanged to InitBoss.
            boss.InitBoss(type, hp);
            enermy.transform.position = GetRandomSpawnPos(true);
            return boss;
        }

        public bool IsBossWave()
        {
           // Same rule as StartCreateEnermy: waves 9, 19, 29 and so on.
           return Ixberex.DataClassHandler<GameData>.data.wave!=0 && Ixberex.DataClassHandler<GameData>.data.wave % 10 == 9 ;
        }
    }
}
