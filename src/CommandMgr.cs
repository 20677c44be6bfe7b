/*
 * Tracks the commander level and experience stored in GameData. AddCommanderXp turns an action
 * into experience, scaled by a log of the level. AddCurrentExp adds that experience, carries any
 * excess across level-ups, saves and broadcasts the change. The XP needed per level follows a
 * logistic curve. OnSingletonInit must run first, because the other members read the data it
 * caches.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class CommandMgr : TSingleton<CommandMgr>
    {
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            m_Data = DataClassHandler<GameData>.data;
        }

        public float CommandPercent
        {
            get
            {
                // Fraction of the current level's requirement already earned, for progress
                // display.
                return (float)m_Data.commandExp / (float)GetNextLevelXpRequired();
            }
        }

        GameData m_Data;

        public double GetNextLevelXpRequired()
        {
            int level = m_Data.commandLevel;
            // Logistic curve rising from 10000 / 16 = 625 at level 0 toward 10000. For example,
            // level 20 gives 10000 / (1 + 15·e^-1.5) ≈ 10000 / 4.35 ≈ 2300.
            return 10000f / (1 + 15 * Mathf.Exp(-.075f * level));
        }

        public void AddCurrentExp(double value)
        {
            // The whole gain goes to the free-upgrade check before any level-up is handled.
            DataClassHandler<GameData>.data.CheckFreeUpgrade(value);
            double nextLevelExp = GetNextLevelXpRequired();
            m_Data.commandExp += value;
            // Only a strict excess levels up; landing exactly on the requirement stays at this
            // level. The remainder is re-added through a recursive call, so a large gain can cross
            // several levels, each against its own requirement. Each nested call also runs the
            // free-upgrade check on the leftover, saves and sends the event.
            if (m_Data.commandExp > nextLevelExp)
            {
                m_Data.commandLevel++;
                double leftExp = m_Data.commandExp - nextLevelExp;
                m_Data.commandExp = 0;
                AddCurrentExp(leftExp);
            }

            DataClassHandler<GameData>.Save(false);
            EventSystem.S.Send(EventID.UpdateCommandLevel);
        }

        public void AddCommanderXp(CommanderXpType xpType)
        {
            int commanderLevel = m_Data.commandLevel;
            // Base gain is log2(level + 2): 1 at level 0 and 3 at level 6, where passing a wave
            // then gives 3 × 2 = 6. Types not listed add nothing.
            double addXp = Mathf.Log(commanderLevel + 2, 2);
            switch (xpType)
            {
                case CommanderXpType.KILLING_ENEMY_TIER_1:
                    addXp *= 0.1f;
                    break;
                case CommanderXpType.KILLING_ENEMY_TIER_2:
                    addXp *= 0.4f;
                    break;
                case CommanderXpType.KILLING_ENEMY_TIER_3:
                    addXp *= 0.9f;
                    break;
                case CommanderXpType.KILLING_ENEMY_TIER_4:
                    addXp *= 1.6f;
                    break;
                case CommanderXpType.KILLING_BOSS:
                    addXp *= 10;
                    break;
                case CommanderXpType.PASSING_WAVE:
                    addXp *= 2;
                    break;
                case CommanderXpType.EARNING_COINS:
                    addXp *= 0.01f;
                    break;
                case CommanderXpType.UPGRADING_TOWER:
                    addXp *= 2.5f;
                    break;
                case CommanderXpType.USING_SKILL:
                    addXp *= 1;
                    break;
                case CommanderXpType.UPGRADING_SKILL:
                    addXp *= 10;
                    break;
                case CommanderXpType.USING_PRESTIGE:
                    addXp *= 100;
                    break;
                case CommanderXpType.FULLFILLING_MISSION_D1:
                    addXp *= 1;
                    break;
                case CommanderXpType.FULLFILLING_MISSION_D2:
                    addXp *= 1;
                    break;
                case CommanderXpType.FULLFILLING_MISSION_D3:
                    addXp *= 1;
                    break;
                default:
                    addXp = 0;
                    break;
            }

            AddCurrentExp(addXp);
        }
    }
}
