using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Snowtopia.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snowtopia.Tests
{
    // Starts the game the way Player does, on a fresh engine and a fresh settings folder.
    public sealed class GameHost : IDisposable
    {
        /// <summary>
        /// The seed of both Unity's random state and the game's random source.
        /// </summary>
        const int Seed = 1;

        // The game's static fields as a fresh start of the program has them, taken before any test runs: each game
        // starts from them (the collections empty), not from the services, counters, registries and callbacks that a
        // previous test left.
        static (FieldInfo Field, object Value, bool Empty)[] s_statics;

        [ModuleInitializer]
        internal static void TakeStatics()
        {
            // The statics of an open generic type cannot be read, and compiler-generated types
            // such as closures are left out.
            Type[] types = typeof(Game).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute))).ToArray();
            foreach (Type type in types)
            {
                // Every static constructor runs first, so that each field is read with its initial
                // value and not its default.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
            // DeclaredOnly lists each field once, under its declaring type. Constants are left out
            // because they cannot be set.
            s_statics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral)
                .Select(f => (f, f.GetValue(null), f.GetValue(null) is ICollection { Count: 0 })).ToArray();
        }

        private System.Random m_random;

        public readonly Host Host;
        public readonly StringWriter Output = new StringWriter();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "snowtopia-tests-" + Guid.NewGuid().ToString("N"));
        public string ConfigPath => Path.Combine(DataPath, "Config", "user_config.json");

        // userConfig: the user_config.json a previous run saved, for a start that reads it back
        public GameHost(string userConfig = null)
        {
            PlayerHost.Reset();
            // The value put back is the very object taken at start. A collection that was empty
            // then may have been filled by a previous test, so it is emptied here, whether or not
            // the field is readonly.
            foreach ((FieldInfo field, object value, bool empty) in s_statics)
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(null, value);
                }
                if (empty)
                {
                    (value as IDictionary)?.Clear();
                    (value as IList)?.Clear();
                }
            }
            UnityEngine.Random.InitState(Seed);
            // SeedGame runs every frame but only reseeds when Core.Random has become a new
            // instance.
            PlayerHost.FrameUpdate += SeedGame;
            PlayerHost.PersistentDataPath = DataPath;
            if (userConfig != null)
            {
                Directory.CreateDirectory(Path.Combine(DataPath, "Config"));
                File.WriteAllText(ConfigPath, userConfig);
            }
            // The console is process-wide, like the statics reset above, and that is why the
            // assembly runs its tests one at a time.
            Console.SetOut(Output);
            Host = new Host(Output);
            Host.Boot();
        }

        // The core module makes the game's random source unseeded at boot: seeded once it is there, before the modules
        // update, so that each run of a test plays the same game.
        private void SeedGame()
        {
            // Comparing with m_random reseeds only a newly created source. Reseeding on every
            // frame would replay the same numbers each frame.
            if (Core.Random != null && Core.Random != m_random)
            {
                Core.Random = m_random = new System.Random(Seed);
            }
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
            // A test may already have quit the host.
            if (!Host.Quitted)
            {
                Host.Quit();
            }
            // This removes the whole data folder, config and saves included.
            Directory.Delete(DataPath, true);
        }
    }
}
