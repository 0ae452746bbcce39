using System;
using System.IO;
using Snowtopia.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snowtopia.Tests
{
    // Starts the game the way Player does, on a fresh engine and a fresh settings folder.
    public sealed class GameHost : IDisposable
    {
        public readonly Host Host;
        public readonly StringWriter Output = new StringWriter();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "snowtopia-tests-" + Guid.NewGuid().ToString("N"));
        public string ConfigPath => Path.Combine(DataPath, "Config", "user_config.json");

        // userConfig: the user_config.json a previous run saved, for a start that reads it back
        public GameHost(string userConfig = null)
        {
            PlayerHost.Reset();
            // The audio service of a previous game held instances of the FMOD state that Reset cleared
            Game.AudioQueriesService = null;
            PlayerHost.PersistentDataPath = DataPath;
            if (userConfig != null)
            {
                Directory.CreateDirectory(Path.Combine(DataPath, "Config"));
                File.WriteAllText(ConfigPath, userConfig);
            }
            Console.SetOut(Output);
            Host = new Host(Output);
            Host.Boot();
        }

        public void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Host.Run(command);
            }
        }

        public void Dispose()
        {
            if (!Host.Quitted)
            {
                Host.Quit();
            }
            Directory.Delete(DataPath, true);
        }
    }
}
