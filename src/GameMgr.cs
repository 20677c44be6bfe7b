using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The game's start and the holder of the framework's modules. It sits in the GameRoot
    /// prefab and passes the application's pause and focus on as engine events.
    /// </summary>
    public class GameMgr : TMonoSingleton<GameMgr>
    {
        /// <summary>
        /// Builds the game root, registers the static panels, shows the logo and runs the start
        /// process, then starts the gameplay.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void StartGame()
        {
            Object.Instantiate(Resources.Load<GameObject>("GameRoot"));
            UIDataModule.RegisterStaticPanel();
            UIMgr.S.OpenPanel(UIID.LogoPanel);
            S.AddCom<StartProcessModule>().onFinish = () => GameplayMgr.S.InitGameplay();
        }

        public T AddCom<T>() where T : AbstractModule
        {
            return gameObject.AddComponent<T>();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            EventSystem.S.Send(EngineEventID.OnApplicationPauseChange, pauseStatus);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            EventSystem.S.Send(EngineEventID.OnApplicationFocusChange, hasFocus);
        }
    }
}
