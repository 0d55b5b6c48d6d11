using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using example;
using game;
using UnityEngine;
using Xunit;
using ActiveScene = UnityEngine.SceneManagement.SceneManager;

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
            // Restart comes first, so statics left by an earlier test in this process cannot leak
            // in.
            Restart();
            // Each test gets its own folder, so saved profiles never carry over.
            DataDir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            EngineDriver.PersistentDataPath = DataDir;
            // Saved music goes under the test's folder, which Dispose deletes.
            GameController.AudioSavePath = Path.Combine(DataDir, "Music");
            GameScenes.Register();
        }

        // Boots the program from its first scene, as example/Game does.
        protected GameScenes.MenuScene Boot()
        {
            EngineDriver.LoadFirstScene(GameScenes.MainMenu);
            // The short run lets the menu's objects start before the test reads them.
            EngineDriver.Run(0.2f);
            return GameScenes.Menu;
        }

        // A new start of the process: a fresh engine and the game's process-wide statics as a start has them.
        protected static void Restart()
        {
            EngineDriver.Reset();
            // Without this reset the old ProfileManager would stay, and the next boot would not
            // load from disk.
            SetStatic(typeof(ProfileManager), "isInstance", false);
            SetStatic(typeof(ProfileManager), "Instance", null);
            // Floating incomes queue up per position for the whole process: a former test's must not delay these.
            SetStatic(typeof(IncomeText), "LastTimes", new Dictionary<Vector2, float>());
            // A CurrentMenuNumber above 0 would open the menu on the map.
            GameController.CurrentLevelNumber = 0;
            GameController.CurrentMenuNumber = 0;
        }

        protected static void SetStatic(Type type, string field, object value)
        {
            // A misspelt field makes GetField return null, so SetValue throws
            // NullReferenceException.
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }

        // A copy of the game's data (Resources and StreamingAssets) in the temporary folder, for a test to
        // change; the game reads its data from there until the test ends.
        protected string UseCopyOfGameData()
        {
            string data = Path.Combine(DataDir, "GameData");
            foreach (string folder in new[] { "Resources", "StreamingAssets" })
            {
                string from = Path.Combine(Application.dataPath, folder);
                foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    string copy = Path.Combine(data, folder, Path.GetRelativePath(from, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    // File.Copy does not overwrite, so a second call in the same test throws
                    // IOException.
                    File.Copy(file, copy);
                }
            }
            // Dispose sets DataPath back to null.
            EngineDriver.DataPath = data;
            return data;
        }

        // The player panel's create panel (open on a first start): a name typed over the proposed one, OK.
        protected static void CreatePlayer(GameScenes.MenuScene menu, string name)
        {
            // Clearing the field first means the typed name replaces the proposed one instead of
            // being appended.
            menu.NameField.text = "";
            EngineDriver.Type(menu.NameField, name);
            EngineDriver.Click(menu.CreateOk.gameObject);
        }

        // The player's profile as saved on disk, read as the game reads it (its hash checked).
        protected static CUserProfile SavedProfile(string name)
        {
            READ_PROFILE_RESULT result;
            CUserProfile profile = XmlConfigHandler.LoadFromFile<CUserProfile>(name, out result);
            Assert.Equal(READ_PROFILE_RESULT.SUCCEED, result);
            return profile;
        }

        // A move through the loading scene, as the game makes it, until that scene is the active one.
        protected static void GoTo(string scene)
        {
            game.SceneManager.Instance.MoveToScene(scene, false);
            // The test fails if the scene is not active within 10 s of game time.
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == scene, 10));
        }

        // Loads example/Game's level scene straight away as the level GameController.CurrentLevelNumber names:
        // its objects start in this frame, the LevelController starts the level in the next.
        protected static GameScenes.LevelScene LoadLevelScene()
        {
            game.SceneManager.Instance.MoveToScene(GameScenes.Level1, true);
            EngineDriver.Frame();
            return GameScenes.Level;
        }

        // The level's start dialog read to the end.
        protected static void SkipDialog(GameScenes.LevelScene level)
        {
            // There are at most 10 clicks, so a dialog that never closes cannot loop forever.
            for (int i = 0; i < 10 && level.Dialog.gameObject.activeSelf; i++)
            {
                EngineDriver.Click(level.DialogNext.gameObject);
            }
        }

        public void Dispose()
        {
            EngineDriver.DataPath = null;
            EngineDriver.Reset();
            // Only IOException is ignored; a file still open leaves the folder behind without
            // failing the test.
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
