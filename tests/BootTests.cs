using System.IO;
using example;
using game;
using UnityEngine;
using Xunit;
using ActiveScene = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    public class BootTests : GameTest
    {
        // Boot from the GameController object: config, strings, the last player's profile,
        // and the managers it carries kept across scene loads
        [Fact]
        public void Boot_LoadsConfigStringsProfileAndKeepsManagers()
        {
            // Bob is saved with music 30 and sound 70, so this boot must read him back from disk
            // as the last player.
            PreviousRun("Bob", 30, 70);
            EngineDriver.LoadFirstScene(GameScenes.MainMenu);
            Assert.Equal("Bob", ProfileManager.GetCurrentProfileName());
            Assert.Equal(30, ProfileManager.GetCommonProperty("music_volume"));
            Assert.True(GameController.isCollectorMode);
            Assert.True(TextReplaceController.isInstance);

            GameScenes.MenuScene menu = GameScenes.Menu;
            // The welcome label is filled only after the menu's objects have started, so a short
            // run comes first.
            EngineDriver.Run(0.2f);
            Assert.Equal("Welcome, Bob!", menu.Welcome.text);

            SceneManager.Instance.MoveToScene(GameScenes.MainMenu, true);
            EngineDriver.Run(0.2f);
            // A reload builds the menu afresh, but the boot object carries over.
            Assert.NotSame(menu, GameScenes.Menu);
            // The reloaded scene's own GameController must not add a second one.
            Assert.Single(Object.FindObjectsOfType<GameController>());
            Assert.Same(menu.Boot, SceneManager.Instance.gameObject);
            Assert.True(menu.Boot.GetComponent<ProfileManager>() && menu.Boot.GetComponent<TextReplaceController>()
                && menu.Boot.GetComponent<CSoundManager>() && menu.Boot.GetComponent<AwardController>());
        }

        // Texts: a key without a text stands for itself; a parameter fills {0}
        [Fact]
        public void Texts_MissingKeyIsItselfAndParameterFillsIn()
        {
            Boot();
            Assert.Equal("Dialog_Start_1_99", TextReplaceController.GetTextByKey("Dialog_Start_1_99"));
            Assert.Equal("Opens after level 7", TextReplaceController.GetTextWithParameter("openAfterLevel", 7));
            // 103 is named as bonus level 3.
            Assert.Equal("Bonus level 3", TextReplaceController.GetLevelName(103));
        }

        // The profile's volumes; menu music, then the setting's music in a level; sounds after their delay
        [Fact]
        public void Sounds_PlayAtTheProfilesVolumes()
        {
            PreviousRun("Bob", 30, 70);
            PreviousRun("Ann", 80, 20);
            GameScenes.MenuScene menu = Boot();
            CSoundManager manager = menu.Boot.GetComponent<CSoundManager>();
            AudioSource music = EngineDriver.GetField<AudioSource>(manager, "musicSource");
            AudioSource buttons = EngineDriver.GetField<AudioSource>(manager, "buttonSource");
            // Ann ran last, so her music volume of 80 plays at 0.8.
            AssertPlays(music, "main_menu", 0.8f);

            CSoundManager.ButtonClick();
            // Button sounds use the sound volume: Ann's 20 gives 0.2.
            AssertPlays(buttons, "button_click", 0.2f);

            // A click effect as the level has them: its clip plays when the object is switched on.
            GameObject fx = GameScenes.Node("ClickFx", menu.Main.transform);
            // The object is off while the ClipPlayer is added and its Clip set, so the clip is in
            // place when the switch-on below starts it.
            fx.SetActive(false);
            ClipPlayer player = fx.AddComponent<ClipPlayer>();
            EngineDriver.SetField(player, "Clip", new AudioClip { name = "click", length = 1 });
            fx.SetActive(true);
            AssertPlays(EngineDriver.GetField<AudioSource>(player, "_audioSource"), "click", 0.2f);

            AudioSource bell = fx.AddComponent<AudioSource>();
            CSoundManager.StartSound(player, bell, new AudioClip { name = "bell", length = 1 }, 0.5f);
            // With a 0.5 s delay, the bell is still silent at 0.4 s and plays by 0.6 s.
            EngineDriver.Run(0.4f);
            Assert.False(bell.isPlaying);
            EngineDriver.Run(0.2f);
            AssertPlays(bell, "bell", 0.2f);

            // Choosing the other player applies his volumes.
            EngineDriver.Click(menu.PlayerButton.gameObject);
            // The first player button is Bob's here, as the 0.3 and 0.7 below show.
            EngineDriver.Click(menu.PlayerButtons[0].gameObject);
            EngineDriver.Click(menu.SelectButton.gameObject);
            EngineDriver.Run(0.2f);
            AssertPlays(music, "main_menu", 0.3f);
            CSoundManager.ButtonPointerEnter();
            AssertPlays(buttons, "button_pointer_enter", 0.7f);

            GoToLevel12();
            // Level 12 is in the second setting, so setting_2 plays at Bob's music volume.
            AssertPlays(music, "setting_2", 0.3f);
        }

        // A child panel takes its parent's buttons, Close or Esc gives them back; Play turns to the map;
        // back from a level (CurrentMenuNumber > 0) the main menu opens on the map
        [Fact]
        public void MainMenu_PanelsAndMap()
        {
            PreviousRun("Bob", 50, 50);
            GameScenes.MenuScene menu = Boot();
            Animator animator = menu.Main.GetComponent<Animator>();
            Assert.True(menu.MainMenuPanel.IsCurrent);

            EngineDriver.Click(menu.PlayerButton.gameObject);
            Assert.True(menu.PlayerPanel.IsCurrent);
            // While the player panel is open it holds the main menu's buttons, so a click on Play
            // opens nothing.
            Assert.False(menu.PlayButton.interactable);
            EngineDriver.Click(menu.PlayButton.gameObject);
            Assert.False(menu.MapPanel.gameObject.activeSelf);
            EngineDriver.PressKey(KeyCode.Escape);
            Assert.False(menu.PlayerPanel.gameObject.activeSelf);
            Assert.True(menu.MainMenuPanel.IsCurrent && menu.PlayButton.interactable);

            EngineDriver.Click(menu.PlayButton.gameObject);
            Assert.True(menu.MapPanel.IsCurrent);
            Assert.False(menu.PlayButton.interactable);
            Assert.False(animator.GetBool("IsMenu"));
            EngineDriver.Click(menu.BackButton.gameObject);
            Assert.True(menu.MainMenuPanel.IsCurrent && menu.PlayButton.interactable);
            Assert.True(animator.GetBool("IsMenu"));

            // what a level's way out to the map does
            SceneManager.Instance.MoveToScene("MapScene", true);
            EngineDriver.Run(0.2f);
            menu = GameScenes.Menu;
            animator = menu.Main.GetComponent<Animator>();
            Assert.True(menu.MapPanel.IsCurrent);
            Assert.False(animator.GetBool("IsMenu"));
        }

        // Builds: CE-only objects shown and the standard edition's hidden in the collector's edition,
        // the reverse in a standard edition; the logo from StreamingAssets/Logos/logo.png, the scene's own without it
        [Fact]
        public void Builds_EditionObjectsAndLogo()
        {
            // The shipped config builds the collector's edition.
            GameScenes.MenuScene menu = Boot();
            Assert.True(menu.CollectorsOnly.activeSelf);
            Assert.False(menu.StandardOnly.activeSelf);
            Assert.Equal("logo_default", menu.Logo.sprite.name);

            // A standard edition build's data: the shipped data with its own config and logo.
            string data = UseCopyOfGameData();
            // _buildsType 0 is a standard edition, as the isCollectorMode check below confirms.
            File.WriteAllText(Path.Combine(data, "Resources", "GameControllerConfig.json"), "{ \"_buildsType\": 0, \"BuildLanguage\": \"ENG\" }");
            Directory.CreateDirectory(Path.Combine(data, "StreamingAssets", "Logos"));
            File.WriteAllBytes(Path.Combine(data, "StreamingAssets", "Logos", "logo.png"), PngHeader);
            // The config is read at boot, so the process must start afresh to see the new file.
            Restart();
            menu = Boot();
            Assert.False(GameController.isCollectorMode);
            Assert.False(menu.CollectorsOnly.activeSelf);
            Assert.True(menu.StandardOnly.activeSelf);
            Assert.Equal(320, menu.Logo.sprite.texture.width);
            // The logo is sized to the picture's pixel size, 320 by 120.
            Assert.Equal(new Vector2(320, 120), menu.Logo.rectTransform.sizeDelta);
        }

        // A non-immediate move goes through LoadingScene, which fills its bar and then lets the level in
        [Fact]
        public void SceneLoading_GoesThroughLoadingScene()
        {
            Boot();
            SceneManager.Instance.MoveToScene(GameScenes.Level1, false);
            // After one frame the loading scene is active, and the level number is already set
            // before the level itself loads.
            EngineDriver.Frame();
            Assert.Equal(GameScenes.Loading, ActiveScene.GetActiveScene().name);
            Assert.Equal(1, GameController.CurrentLevelNumber);

            GameScenes.LoadingScene loading = GameScenes.LoadingScreen;
            Assert.True(EngineDriver.RunUntil(() => loading.Bar.fillAmount > 0, 1));
            // The bar has started filling but is not yet full while the loading scene is still
            // active.
            Assert.True(loading.Bar.fillAmount < 1 && ActiveScene.GetActiveScene().name == GameScenes.Loading);
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Level1, 10));
            Assert.Equal(1f, loading.Bar.fillAmount);
            Assert.True(loading.Bar.transform.GetChild(0).gameObject.activeSelf);
        }

        // Names: a level's number from its scene name; "MapScene" is the main menu on the map of that
        // level's setting; "MainMenuScene" the main menu itself; a game started in a level takes its number
        [Fact]
        public void SceneNames_LevelNumberAndMapScene()
        {
            PreviousRun("Bob", 50, 50);
            Boot();
            GoToLevel12();
            Assert.Equal(12, GameController.CurrentLevelNumber);
            // Setting indexes start at 0, so level 12's second setting is index 1.
            Assert.Equal(1, GameController.CurrentSettingIndex);

            SceneManager.Instance.MoveToScene("MapScene", true);
            EngineDriver.Run(0.2f);
            Assert.Equal(GameScenes.MainMenu, ActiveScene.GetActiveScene().name);
            // Coming from setting index 1, the menu number is 2. Any value above 0 opens the map.
            Assert.Equal(2, GameController.CurrentMenuNumber);
            Assert.True(GameScenes.Menu.MapPanel.IsCurrent);

            SceneManager.Instance.MoveToScene(GameScenes.MainMenu, true);
            EngineDriver.Run(0.2f);
            Assert.Equal(0, GameController.CurrentMenuNumber);
            Assert.False(GameScenes.Menu.MapPanel.gameObject.activeSelf);

            Restart();
            // The scene holds only a GameController, so the game starts inside a level without
            // passing through the menu.
            EngineDriver.RegisterScene("level_23", () => new GameObject("GameController").AddComponent<GameController>());
            EngineDriver.LoadFirstScene("level_23");
            // The number is read from the scene name "level_23".
            Assert.Equal(23, GameController.CurrentLevelNumber);
        }

        // A run before this one: a player is created (on a first start the create panel is open already)
        // and given these volumes; the program quits (saving) and the process's statics start afresh.
        void PreviousRun(string name, int music, int sound)
        {
            GameScenes.MenuScene menu = Boot();
            // On a first start the create panel is already open; otherwise it is reached through
            // the player panel.
            if (!menu.CreatePanel.IsCurrent)
            {
                EngineDriver.Click(menu.PlayerButton.gameObject);
                EngineDriver.Click(menu.CreateButton.gameObject);
            }
            CreatePlayer(menu, name);
            ProfileManager.SetCommonProperty("music_volume", music);
            ProfileManager.SetCommonProperty("sound_volume", sound);
            // Quitting saves the profile. Restart then clears the statics, so the next Boot reads
            // the profile back from disk.
            Application.Quit();
            Restart();
        }

        // Level 12 (the second setting) through the loading scene; its content does not matter here.
        static void GoToLevel12()
        {
            EngineDriver.RegisterScene("level_12", () => { });
            GoTo("level_12");
        }

        static void AssertPlays(AudioSource source, string clip, float volume)
        {
            Assert.True(source.isPlaying);
            Assert.Equal(clip, source.clip.name);
            // The volume is a float derived from the profile's whole numbers (80 gives 0.8), so it
            // is compared to three decimals.
            Assert.Equal(volume, source.volume, 3);
        }

        // The start of a 320 x 120 PNG file: the signature and the IHDR chunk with the picture's size.
        static readonly byte[] PngHeader = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13,
            (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0x01, 0x40, 0, 0, 0, 120, 8, 6, 0, 0, 0 };
    }
}
