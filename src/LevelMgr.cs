/*
 * Moves the level through idle, start, complete and die states, tells the spawner to begin or
 * restart enemy creation, and opens the matching top panel; a ReLife event restarts the level
 * through LevelStart.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class LevelMgr : TSingleton<LevelMgr>
	{
		private LevelState m_LevelState;

		public LevelState LevelState
		{
			get { return m_LevelState; }
			set { m_LevelState = value; }
		}

		GameData m_GameData;
		public override void OnSingletonInit()
		{
			base.OnSingletonInit();

			EventSystem.S.Register(EventID.ReLife, OnReLife);

			m_GameData = DataClassHandler<GameData>.data;

			m_LevelState = LevelState.Idle;
		}

		public void LevelStart()
		{
			EventSystem.S.Send(EventID.DestoryAllEnermy);
			SpawnMgr.S.StartCreateEnermy();
			m_LevelState = LevelState.Start;
		}

		public void LevelComplete()
		{
			DataClassHandler<GameData>.data.AddWave();
			UIMgr.S.OpenTopPanel(UIID.WaveAnimPanel);
			m_LevelState = LevelState.Complete;
			// The wave was already incremented above, so each completion that brings the wave to
			// 40 or more also grants one special coin.
			if (DataClassHandler<GameData>.data.wave >= 40)
			{
				DataClassHandler<GameData>.data.AddSpCoins(1);
			}
				
		}

		public void LevelDie()
		{
			m_LevelState = LevelState.Die;
			// A death on a boss wave skips the continue offer.
			if (!SpawnMgr.S.IsBossWave())
				UIMgr.S.OpenTopPanel(UIID.ContinuePanel);
			else
				UIMgr.S.OpenTopPanel(UIID.WaveAnimPanel);
		}

		public void ReStartLevel()
		{
			EventSystem.S.Send(EventID.DestoryAllEnermy);
			SpawnMgr.S.ReStartCreateEnermy();
			m_LevelState = LevelState.Start;
		}

		private void OnReLife(int key, params object[] para)
		{
			LevelStart();
		}
	}
}
