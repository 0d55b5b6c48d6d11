/*
 * Drives the main menu through EngineDriver to check player profiles end to end: creating,
 * selecting and deleting players, removing a profile whose file was changed on disk, keeping level
 * properties apart per difficulty, and the hash check XmlConfigHandler makes on each file it
 * reads. Each test starts from Boot, inherited from GameTest. After a step that rebuilds the menu,
 * the test fetches GameScenes.Menu again, since the older reference belongs to the replaced menu.
 * Results are checked on disk as well as on screen, through ProfileFile for profile paths and
 * Setting for the common_settings dictionary.
 */
using System.IO;
using example;
using game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProfileTests : GameTest
    {
        // Player profiles on the main menu's player panel
        [Fact]
        public void PlayersAreCreatedSelectedAndDeleted()
        {
            GameScenes.MenuScene menu = Boot();
            Assert.True(menu.CreatePanel.IsCurrent);
            menu.NameField.text = "";
            // The name field drops the ! and ?, so typing "Al!i?ce" leaves "Alice".
            EngineDriver.Type(menu.NameField, "Al!i?ce");
            Assert.Equal("Alice", menu.NameField.text);
            EngineDriver.Click(menu.CreateOk.gameObject);
            Assert.True(File.Exists(ProfileFile("Alice")));
            // The first player is listed as PlayerName0 and the second as PlayerName1, and
            // last_player_name follows whoever was created or selected last.
            Assert.Equal("Alice", Setting("PlayerName0"));
            Assert.Equal("Alice", Setting("last_player_name"));
            Assert.Equal("Welcome, Alice!", menu.Welcome.text);
            // Saved to Alice's file now so that, after Bob takes over, selecting Alice again must
            // bring 100 back from disk.
            ProfileManager.SetProperty("Star_0_Lvl_1", 100);
            ProfileManager.SaveProfile();

            // An empty or already used name leaves OK disabled and creates nothing.
            EngineDriver.Click(menu.CreateButton.gameObject);
            Assert.False(menu.CreateOk.interactable);
            // "ALICE" is refused like "Alice", so the used-name check ignores case.
            EngineDriver.Type(menu.NameField, "ALICE");
            Assert.False(menu.CreateOk.interactable);
            // Clicking the disabled OK does nothing: no file and no PlayerName1 entry appear.
            EngineDriver.Click(menu.CreateOk.gameObject);
            Assert.False(File.Exists(ProfileFile("ALICE")));
            Assert.Null(Setting("PlayerName1"));

            CreatePlayer(menu, "Bob");
            Assert.Equal("Bob", Setting("PlayerName1"));
            Assert.Equal("Welcome, Bob!", menu.Welcome.text);
            // A new profile starts with 0 for a property another player set.
            Assert.Equal(0, ProfileManager.GetProperty("Star_0_Lvl_1"));

            // Selecting Alice loads her profile; the panel closes and the main menu is built again.
            EngineDriver.Click(menu.PlayerButtons[0].gameObject);
            EngineDriver.Click(menu.SelectButton.gameObject);
            // Selecting closes the panel and rebuilds the menu over later frames; running 0.2
            // seconds lets that finish before the menu is fetched again.
            EngineDriver.Run(0.2f);
            menu = GameScenes.Menu;
            Assert.Equal("Alice", ProfileManager.GetCurrentProfileName());
            Assert.Equal(100, ProfileManager.GetProperty("Star_0_Lvl_1"));
            Assert.Equal("Alice", Setting("last_player_name"));
            Assert.Equal("Welcome, Alice!", menu.Welcome.text);

            // Deleting Bob removes his file and his entry.
            EngineDriver.Click(menu.PlayerButton.gameObject);
            // PlayerButton reopens the panel; Bob's button at index 1 is chosen, then the deletion
            // is confirmed with DeleteYes.
            EngineDriver.Click(menu.PlayerButtons[1].gameObject);
            EngineDriver.Click(menu.DeleteButton.gameObject);
            EngineDriver.Click(menu.DeleteYes.gameObject);
            Assert.False(File.Exists(ProfileFile("Bob")));
            Assert.Null(Setting("PlayerName1"));
            // Bob's slot is hidden, and deleting a player who is not current leaves Alice loaded.
            Assert.False(menu.PlayerButtons[1].gameObject.activeSelf);
            Assert.Equal("Alice", ProfileManager.GetCurrentProfileName());
        }

        // A profile file changed on disk is reported at the next start and removed
        [Fact]
        public void ChangedProfileIsReportedAtNextStartAndRemoved()
        {
            GameScenes.MenuScene menu = Boot();
            CreatePlayer(menu, "Alice");
            // CreateButton opens the form again for a second player.
            EngineDriver.Click(menu.CreateButton.gameObject);
            CreatePlayer(menu, "Bob");
            string bob = ProfileFile("Bob");
            // Editing Bob's file text without touching its stored hash makes it read as damaged.
            File.WriteAllText(bob, File.ReadAllText(bob).Replace("value=\"50\"", "value=\"100\""));

            // Restart and then Boot, so the damage is found during start-up rather than while Bob
            // is loaded.
            Restart();
            menu = Boot();
            Assert.True(menu.MessagePanel.IsCurrent);
            Assert.Equal("The saved game of Bob was damaged and has been removed.", menu.Message.text);
            Assert.False(File.Exists(bob));
            Assert.Null(Setting("PlayerName1"));
            // Only the changed profile goes; Alice stays in the list and is greeted.
            Assert.Equal("Welcome, Alice!", menu.Welcome.text);
        }

        // Difficulty toggles; the MoneyBar's stars and the level properties follow the difficulty
        [Fact]
        public void DifficultyIsSavedAndMovesTheStars()
        {
            GameScenes.MenuScene menu = Boot();
            CreatePlayer(menu, "Alice");
            Assert.True(menu.Modes[(int)DIFFICULTY_NAMES.NORMAL].isOn);
            ProfileManager.SetProperty("Star_0_Lvl_1", 100);

            // With one player a change closes the panel, and the main menu is built again.
            EngineDriver.Click(menu.Modes[(int)DIFFICULTY_NAMES.HARD].gameObject);
            EngineDriver.Run(0.2f);
            Assert.Equal(DIFFICULTY_NAMES.HARD, SavedProfile("Alice").Difficulty);
            // Under HARD the same property reads 0, because the value set under NORMAL is kept
            // apart.
            Assert.Equal(0, ProfileManager.GetProperty("Star_0_Lvl_1"));
            ProfileManager.SetProperty("Star_0_Lvl_1", 40);
            // Each of the three star thresholds is 230 higher under HARD than under NORMAL, for
            // example 280 against 50.
            Assert.Equal(new float[] { 280, 340, 400 }, StarLevelsOfLevel());

            // Reloading the main menu gives a menu with the panel closed, so PlayerButton is
            // clicked to reach the difficulty toggles, which show the saved HARD.
            SceneManager.Instance.MoveToScene("MainMenuScene", true);
            EngineDriver.Run(0.2f);
            menu = GameScenes.Menu;
            EngineDriver.Click(menu.PlayerButton.gameObject);
            Assert.True(menu.Modes[(int)DIFFICULTY_NAMES.HARD].isOn);
            EngineDriver.Click(menu.Modes[(int)DIFFICULTY_NAMES.NORMAL].gameObject);
            EngineDriver.Run(0.2f);
            Assert.Equal(DIFFICULTY_NAMES.NORMAL, SavedProfile("Alice").Difficulty);
            Assert.Equal(100, ProfileManager.GetProperty("Star_0_Lvl_1"));
            // The HARD value of 40 is stored in the profile under the property name with "HARD"
            // appended, while the NORMAL value keeps the plain name.
            Assert.Equal(40, SavedProfile("Alice").GetProperty("Star_0_Lvl_1HARD"));
            Assert.Equal(new float[] { 50, 110, 170 }, StarLevelsOfLevel());
        }

        // Profiles and difficulty rest on it: each saved file is checked by its hash when read.
        [Fact]
        public void SavedFilesAreCheckedByTheirHash()
        {
            READ_PROFILE_RESULT result;
            XmlConfigHandler.SaveToFile("common_settings", new XmlSerializableDictionary<string, string>());
            // An empty dictionary comes back empty, with SUCCEED.
            Assert.Empty(XmlConfigHandler.LoadFromFile<XmlSerializableDictionary<string, string>>("common_settings", out result));
            Assert.Equal(READ_PROFILE_RESULT.SUCCEED, result);

            CUserProfile profile = new CUserProfile { User_name = "Alice", Difficulty = DIFFICULTY_NAMES.HARD };
            profile.SetProperty("Star_0_Lvl_1HARD", 100);
            XmlConfigHandler.SaveToFile("Alice", profile);
            // CheckProfile reports OK for a good file, while LoadFromFile reports SUCCEED.
            Assert.Equal(READ_PROFILE_RESULT.OK, XmlConfigHandler.CheckProfile("Alice"));
            CUserProfile loaded = XmlConfigHandler.LoadFromFile<CUserProfile>("Alice", out result);
            Assert.Equal(READ_PROFILE_RESULT.SUCCEED, result);
            Assert.Equal(DIFFICULTY_NAMES.HARD, loaded.Difficulty);
            Assert.Equal(100, loaded.GetProperty("Star_0_Lvl_1HARD"));

            // Another kind of file under the name reads as damaged too.
            Assert.Null(XmlConfigHandler.LoadFromFile<CUserProfile>("common_settings", out result));
            Assert.Equal(READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH, result);

            // Replacing "HARD" changes both the difficulty and the property key in the text, and
            // the stored hash no longer fits.
            File.WriteAllText(ProfileFile("Alice"), File.ReadAllText(ProfileFile("Alice")).Replace("HARD", "NORMAL"));
            Assert.Equal(READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH, XmlConfigHandler.CheckProfile("Alice"));
            Assert.Null(XmlConfigHandler.LoadFromFile<CUserProfile>("Alice", out result));
            Assert.Equal(READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH, result);

            // Once deleted, both CheckProfile and LoadFromFile report FILE_NOT_FOUND, and
            // LoadFromFile returns null.
            XmlConfigHandler.DeleteFile("Alice");
            Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, XmlConfigHandler.CheckProfile("Alice"));
            Assert.Null(XmlConfigHandler.LoadFromFile<CUserProfile>("Alice", out result));
            Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, result);
        }

        /// <summary>
        /// Profile "Alice" is at DataDir/Alice.xml; SaveToFile writes to that path, as the hash
        /// test edits it there.
        /// </summary>
        private string ProfileFile(string name)
        {
            return Path.Combine(DataDir, name + ".xml");
        }

        // What common_settings holds on disk.
        private static string Setting(string key)
        {
            // TryGetValue leaves value null when the key is absent, so a removed entry gives null.
            READ_PROFILE_RESULT result;
            string value;
            XmlConfigHandler.LoadFromFile<XmlSerializableDictionary<string, string>>("common_settings", out result).TryGetValue(key, out value);
            return value;
        }

        // Loads level 1 of GameScenes and reads its MoneyBar's star levels.
        private static float[] StarLevelsOfLevel()
        {
            // StarLevels is read from the MoneyBar by field name through EngineDriver.GetField.
            return EngineDriver.GetField<float[]>(LoadLevelScene().MoneyBar, "StarLevels");
        }
    }
}
