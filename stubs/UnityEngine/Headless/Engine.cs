// Stand-in for Unity's player loop (headless): the driving API for the player and tests.
using System;
using System.Reflection;

namespace UnityEngine.Headless
{
    /// <summary>
    /// Drives the headless engine: boot, frames of a simulated clock (60 a second), touches and
    /// application events.
    /// </summary>
    public static class Engine
    {
        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] static methods of the given assemblies.</summary>
        public static void Boot(params Assembly[] gameAssemblies)
        {
            foreach (Assembly assembly in gameAssemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        {
                            try
                            {
                                method.Invoke(null, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                Debug.LogException(e.InnerException ?? e);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>One frame: 1/60 s of unscaled time, timeScale/60 s of scaled time.</summary>
        public static void Step()
        {
            Time.Advance();
            Input.Advance();
            Scene.RunFrame();
        }

        /// <summary>round(seconds * 60) frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>A touch at a screen point: Began in the next frame, Ended in the one after.</summary>
        public static void Touch(Vector2 screenPosition)
        {
            Input.Queue(screenPosition);
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false): every script gets
        /// OnApplicationFocus and OnApplicationPause in the order Unity sends them on a phone.
        /// </summary>
        public static void Pause(bool paused)
        {
            if (paused)
            {
                Scene.Broadcast("OnApplicationFocus", false);
                Scene.Broadcast("OnApplicationPause", true);
            }
            else
            {
                Scene.Broadcast("OnApplicationPause", false);
                Scene.Broadcast("OnApplicationFocus", true);
            }
        }

        /// <summary>The app quits: OnApplicationQuit to every script, Application.quitting, PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            Scene.Broadcast("OnApplicationQuit");
            Application.RaiseQuitting();
            PlayerPrefs.Save();
        }
    }
}
