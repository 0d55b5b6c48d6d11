using System;
using System.IO;
using System.Reflection;
using example;
using game;
using UnityEngine;

namespace Tests
{
    // Each test starts a new engine with a temporary persistentDataPath, with the scenes of example/Game
    // registered, as a fresh start of the program would. The game keeps a few statics for the whole
    // process (a player would never boot twice in one run); they are set back here.
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir;

        protected GameTest()
        {
            EngineDriver.Reset();
            DataDir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            EngineDriver.PersistentDataPath = DataDir;
            GameController.AudioSavePath = Path.Combine(DataDir, "Music");
            SetStatic(typeof(ProfileManager), "isInstance", false);
            SetStatic(typeof(ProfileManager), "Instance", null);
            GameController.CurrentLevelNumber = 0;
            GameController.CurrentMenuNumber = 0;
            GameScenes.Register();
        }

        // Boots the program from its first scene, as example/Game does.
        protected GameScenes.MenuScene Boot()
        {
            EngineDriver.LoadFirstScene(GameScenes.MainMenu);
            EngineDriver.Run(0.2f);
            return GameScenes.Menu;
        }

        protected static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }

        public void Dispose()
        {
            EngineDriver.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
