using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Runs the player (stubs/Player, built beside the tests) on a command script in a process of
    /// its own, with a persistent data folder of its own that a test may seed with a save.
    /// </summary>
    public sealed class PlayerRun
    {
        public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "sydatia-tests", Guid.NewGuid().ToString("N"));

        /// <summary>What the last run wrote to standard error (the log).</summary>
        public string Log { get; private set; }

        public PlayerRun()
        {
            Directory.CreateDirectory(DataPath);
        }

        private string SavePath { get { return Path.Combine(DataPath, "GameData.json"); } }

        public JsonObject Save { get { return JsonNode.Parse(File.ReadAllText(SavePath)).AsObject(); } }

        /// <summary>Starts the game once to get a new save, lets the test change it, and writes it back.</summary>
        public PlayerRun WithSave(Action<JsonObject> edit)
        {
            if (!File.Exists(SavePath))
            {
                Run("quit");
            }
            JsonObject save = Save;
            edit(save);
            File.WriteAllText(SavePath, save.ToJsonString());
            return this;
        }

        /// <summary>Runs the script (one command a line) and returns what the player printed.</summary>
        public string Run(params string[] script)
        {
            var info = new ProcessStartInfo("dotnet", "Player.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", script) + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Log = error.Result;
                if (process.ExitCode != 0)
                {
                    throw new Exception("The player failed:\n" + Log);
                }
                return output;
            }
        }

        /// <summary>The lines of one `screen` print (the index-th one of the output).</summary>
        public static string[] Screen(string output, int index = 0)
        {
            string[] screens = ("\n" + output).Split("\nscreen ", StringSplitOptions.RemoveEmptyEntries);
            return screens[index].Split('\n').Skip(1).Where(l => l.Length > 0).ToArray();
        }
    }
}
