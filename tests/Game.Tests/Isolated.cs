using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Runs a static method of these tests in a load context of its own, where the engine stand-in,
    /// the framework and the game have fresh statics: a booted game in-process, one per call.
    /// Callers share one test collection, since the persistent data path is set in the environment.
    /// </summary>
    public static class Isolated
    {
        private class GameContext : AssemblyLoadContext
        {
            public GameContext() : base(true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool ours = name.Name == "Stubs" || name.Name == "Game" || name.Name == "Game.Tests";
                return ours ? LoadFromAssemblyPath(path) : null;
            }
        }

        public static T Run<T>(Type type, string method)
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "sydatia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            var context = new GameContext();
            try
            {
                Type copy = context.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
                return (T)copy.GetMethod(method).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                context.Unload();
            }
        }
    }
}
