using System.IO;
using System.Linq;
using example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ActiveScene = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    // The main menu's map, the achievements and the level's in-game menu, in the scenes of example/Game.
    public class MapTests : GameTest
    {
        // A first start: the player types a name in the create panel, OK, and closes the player panel
        // (the main menu loads again for the new player).
        private GameScenes.MenuScene BootWithPlayer()
        {
            GameScenes.MenuScene menu = Boot();
            CreatePlayer(menu, "Alice");
            EngineDriver.Click(menu.CloseButton.gameObject);
            // Gives the main menu time to load again before its objects are used.
            EngineDriver.Run(0.2f);
            // The menu passed in belongs to the scene that was just replaced, so the rebuilt one
            // is read again from GameScenes.
            return GameScenes.Menu;
        }

        private static void OpenMap(GameScenes.MenuScene menu)
        {
            EngineDriver.Click(menu.PlayButton.gameObject);
            EngineDriver.Run(0.2f);
        }

        /// <summary>
        /// The value defaults to 100, the Star_0 count at which a level counts as finished; Star(0,
        /// 10, 20) sets Star_0_Lvl_10 to 20, below it.
        /// </summary>
        private static void Star(int star, int level, int value = 100)
        {
            ProfileManager.SetProperty($"Star_{star}_Lvl_{level}", value);
        }

        /// <summary>
        /// Child indexes follow the button's child order; in these tests 2 to 5 are Star_0 to
        /// Star_3 (level 1 with Star_0 and Star_2 shows 2 and 4, not 5).
        /// </summary>
        private static bool Shown(Button level, int child)
        {
            return level.transform.GetChild(child).gameObject.activeSelf;
        }

        // Level map
        [Fact]
        public void MapShowsProgressPagesAndPlaysTheChosenLevel()
        {
            GameScenes.MenuScene menu = BootWithPlayer();
            // Levels 1 and 2 are finished, so level 3 opens and level 4, whose activator is level
            // 3, stays locked; only level 2 has Star_3.
            Star(0, 1); Star(2, 1); Star(0, 2); Star(3, 2);
            Star(0, 10, 20);
            // price_tag is expected to sum these counts: 2 + 1 = 3.
            ProfileManager.SetProperty("UpgradsOnSetting_0", 2);
            ProfileManager.SetProperty("UpgradsOnSetting_3", 1);
            // With a cartoon name, playing level 3 loads cartoon_1 first and keeps level_3 as the
            // scene after it, as the last asserts check.
            EngineDriver.SetField(menu.Levels[3].GetComponent<LevelButton>(), "CartoonName", "cartoon_1");
            OpenMap(menu);

            Assert.True(Shown(menu.Levels[1], 2) && Shown(menu.Levels[1], 4) && !Shown(menu.Levels[1], 5));
            Assert.True(Shown(menu.Levels[2], 5) && !Shown(menu.Levels[2], 3));
            Assert.True(menu.Levels[3].interactable && !menu.Levels[4].interactable);
            Assert.Equal(menu.Levels[3].transform.position, menu.Pointer.transform.position);
            Assert.True(menu.Cartoons[1].interactable && !menu.Cartoons[2].interactable);
            Assert.Equal(1, ProfileManager.GetProperty("ach_Setting_1"));
            // The golden heart is Star_3, and only level 2 has it.
            Assert.Equal(1, ProfileManager.GetProperty("golden_hearth"));
            Assert.Equal(3, ProfileManager.GetProperty("price_tag"));

            float x = menu.Move.anchoredPosition.x;
            EngineDriver.Click(menu.RightButton.gameObject);
            // The black screen covers the page change and is gone after it.
            Assert.True(menu.BlackScreen.gameObject.activeSelf);
            EngineDriver.Run(1.5f);
            Assert.False(menu.BlackScreen.gameObject.activeSelf);
            // One page is 1920 units wide, so the map moves left by exactly that much.
            Assert.Equal(x - 1920, menu.Move.anchoredPosition.x);
            Assert.True(menu.LeftButton.gameObject.activeSelf);

            EngineDriver.Click(menu.Levels[1].gameObject);
            // Read once: the checks after PlayLastButton rely on the panel reusing these same Text
            // and Image objects.
            Text name = EngineDriver.GetField<Text>(menu.SelectLevel, "LevelName");
            Image task = EngineDriver.GetField<Image[]>(menu.SelectLevel, "TaskImages")[1];
            Assert.Equal("Level 1", name.text);
            Assert.True(task.gameObject.activeSelf && task.sprite.name == "task_1_2");
            EngineDriver.Click(menu.LevelClose.gameObject);

            // PlayLastButton opens the last opened level, level 3 here.
            EngineDriver.Click(menu.PlayLastButton.gameObject);
            Assert.Equal("Level 3", name.text);
            Assert.False(task.gameObject.activeSelf);
            EngineDriver.Click(menu.LevelPlay.gameObject);
            Assert.Equal("level_3", ProfileManager.GetString("AfterCartooneScene"));
            Assert.Equal("cartoon_1", game.SceneManager.Instance.next_scene);
        }

        // A level opens only when its activator has Star_0 >= 100 (standard and extra levels, to the last ones)
        [Fact]
        public void LevelLockedBehindUnfinishedActivator()
        {
            GameScenes.MenuScene menu = BootWithPlayer();
            // 99 is one short of the threshold, so level 3 and level 102 stay locked.
            Star(0, 1); Star(0, 2, 99); Star(0, 101, 99); Star(0, 10, 1);
            Transform extra = menu.Move.Find("ExtraLevels");
            Button first = ExtraLevel(101, extra), second = ExtraLevel(102, extra), last = ExtraLevel(118, extra);
            ExtraLevel(66, menu.Levels[1].transform.parent);
            OpenMap(menu);

            Assert.True(menu.Levels[2].interactable && Shown(menu.Levels[2], 0));
            Assert.False(menu.Levels[3].interactable || Shown(menu.Levels[3], 0) || Shown(menu.Levels[3], 1));
            // Extra levels chain by number: 102 waits on 101, which has only 99.
            Assert.True(first.interactable && !second.interactable);

            EngineDriver.PointerEnter(menu.Levels[3].gameObject);
            Assert.True(menu.Bubble.activeSelf);
            Assert.Equal("Opens after level 2", menu.Bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerEnter(last.gameObject);
            // The activator of an extra level is the one numbered just before it.
            Assert.Equal("Opens after level 117", menu.Bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerEnter(second.gameObject);
            Assert.Equal("Opens after level 101", menu.Bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerExit(second.gameObject);
            Assert.False(menu.Bubble.activeSelf);
            EngineDriver.PointerEnter(menu.Levels[2].gameObject);
            // An opened level's bubble shows its number, not the lock text.
            Assert.Equal("2", menu.Bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerEnter(menu.Cartoons[1].gameObject);
            Assert.Equal("Cartoon 2", menu.Bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerExit(menu.Cartoons[1].gameObject);
            Assert.False(menu.Bubble.activeSelf);
        }

        // A level button added to the map, built as GameScenes builds the standard ones.
        private static Button ExtraLevel(int number, Transform holder)
        {
            Button level = GameScenes.MakeButton("level_" + number, holder, null);
            level.gameObject.AddComponent<LevelButton>();
            // Index, Frame and Star_0 to Star_3 are added in this order, the order Shown's child
            // indexes assume.
            GameScenes.Add<Text>("Index", level.transform);
            GameScenes.Add<Image>("Frame", level.transform);
            for (int j = 0; j < 4; j++)
            {
                GameScenes.Add<Image>("Star_" + j, level.transform).gameObject.AddComponent<Animator>();
            }
            return level;
        }

        // Achievements
        [Fact]
        public void CompletedAwardSlidesInAndTheListShowsEachAward()
        {
            GameScenes.MenuScene menu = BootWithPlayer();
            // Star_3 on ten levels meets the golden heart's count of 10.
            for (int i = 1; i <= 10; i++)
            {
                Star(3, i);
            }
            // 120 stays below the count of 300, so this award is still to collect.
            ProfileManager.SetProperty("guests", 120);
            RectTransform popup = (RectTransform)menu.AchievementPopup.transform;
            // The slide-in is checked against this height: the popup counts as shown once it has
            // risen by 80.
            popup.sizeDelta = new Vector2(400, 80);
            OpenMap(menu);

            Assert.True(EngineDriver.RunUntil(() => popup.anchoredPosition.y >= 80, 2));
            Assert.Equal("Golden heart: win the golden heart on 10 levels", popup.GetChild(3).GetComponent<Text>().text);
            Assert.Equal("award_golden_hearth", popup.GetChild(0).GetComponent<Image>().sprite.name);
            EngineDriver.Run(2.5f);
            // The popup slides back out on its own within 2.5 seconds.
            Assert.Equal(0, popup.anchoredPosition.y);

            EngineDriver.Click(menu.BackButton.gameObject);
            EngineDriver.Click(menu.AchievementsButton.gameObject);
            // One frame lets the list build its items.
            EngineDriver.Frame();
            Achivment[] awards = menu.AchievementList.GetComponentsInChildren<Achivment>();
            // All twelve awards are listed, completed or not.
            Assert.Equal(12, awards.Length);
            Achivment golden = Award(awards, "Golden heart: win the golden heart on 10 levels");
            Achivment guests = Award(awards, "Welcome: serve 300 guests");
            // A completed award shows no progress text.
            Assert.Equal("", golden.transform.Find("result").GetComponent<Text>().text);
            Assert.Equal("Collected 120/300", guests.transform.Find("result").GetComponent<Text>().text);

            // hover (the items' EventTrigger): shades an award still to collect, not a collected one
            Image picture = guests.GetComponentsInChildren<Image>()[1];
            Color shadow = picture.color;
            EngineDriver.PointerEnter(guests.gameObject);
            Assert.NotEqual(shadow, picture.color);
            EngineDriver.PointerExit(guests.gameObject);
            Assert.Equal(shadow, picture.color);
            EngineDriver.PointerEnter(golden.gameObject);
            Assert.Equal(Color.white, golden.GetComponentsInChildren<Image>()[1].color);
        }

        private static Achivment Award(Achivment[] awards, string text)
        {
            // Single fails on no match and on two awards with the same text.
            return awards.Single(a => a.transform.Find("text").GetComponent<Text>().text == text);
        }

        // Level results add to an award's count; the panel slides in only when the count is crossed
        [Fact]
        public void AwardCompletesOnlyOnCrossingItsCount()
        {
            string data = UseCopyOfGameData();   // a second award on the same count
            // A second guests award keeps its count of 1000, so crossing 300 must complete only
            // the 300 one.
            File.WriteAllText(Path.Combine(data, "Resources", "Awards", "guests_1000.json"), "{ \"Key\": \"guests_1000\", \"Resource\": \"guests\", \"NeedCount\": 1000 }");
            BootWithPlayer();
            ProfileManager.SetProperty("guests", 298);
            Assert.Equal("", LevelResultsWithOneGuest());
            Assert.Equal(299, ProfileManager.GetProperty("guests"));
            // 298 becomes 299, which completes nothing; 299 becomes 300, which crosses the count
            // and slides the panel in.
            Assert.Equal("Welcome: serve 300 guests", LevelResultsWithOneGuest());
            // 300 becomes 301: already past 300 and far from 1000, so nothing slides in.
            Assert.Equal("", LevelResultsWithOneGuest());
            Assert.Equal(301, ProfileManager.GetProperty("guests"));
        }

        // A fresh scene, one guest served, the level's results as LevelController adds them; the slid-in text.
        private static string LevelResultsWithOneGuest()
        {
            // A fresh scene resets the popup, so text left by an earlier call can't pass as a new
            // award.
            game.SceneManager.Instance.MoveToScene(GameScenes.MainMenu, true);
            EngineDriver.Run(0.2f);
            AwardController.Instance.AddProgress("guests");
            // Progress is counted first; AddResults then adds it to the profile, as the guests
            // count after each call shows.
            AwardController.Instance.AddResults();
            EngineDriver.Run(0.5f);
            return GameScenes.Menu.AchievementPopup.transform.GetChild(3).GetComponent<Text>().text;
        }

        // A level played after its cartoon and left through its results; the map's cartoon
        // button then plays that cartoon and goes back to the map, not into the level
        [Fact]
        public void CartoonFromTheMapReturnsToTheMapAfterItsLevel()
        {
            GameScenes.MenuScene menu = BootWithPlayer();
            Star(0, 0);   // cartoon_1's button follows level 0
            // Level 1 gets a cartoon, so playing it goes through cartoon_1 first.
            EngineDriver.SetField(menu.Levels[1].GetComponent<LevelButton>(), "CartoonName", GameScenes.Cartoon1);
            OpenMap(menu);
            EngineDriver.Click(menu.Levels[1].gameObject);
            EngineDriver.Click(menu.LevelPlay.gameObject);
            WatchCartoon();
            GameScenes.LevelScene level = EnterLevel(GameScenes.Level);
            // A one-second level ends well within the five seconds waited for its results.
            EngineDriver.SetField(level.Controller, "LevelTime", 1f);
            Assert.True(EngineDriver.RunUntil(() => level.Results.gameObject.activeSelf, 5));
            EngineDriver.Click(level.ResultsContinue.gameObject);
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.MainMenu, 10));
            EngineDriver.Run(0.2f);

            // Cartoons[0] is cartoon_1's button, opened by the Star_0 of level 0.
            EngineDriver.Click(GameScenes.Menu.Cartoons[0].gameObject);
            WatchCartoon();
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.MainMenu, 10));
            EngineDriver.Run(0.2f);
            Assert.True(GameScenes.Menu.MapPanel.IsCurrent);
        }

        // Through the loading scene into cartoon_1, clicked through its three texts.
        private static void WatchCartoon()
        {
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Cartoon1, 10));
            // One frame lets the cartoon scene set up its text before the clicks.
            EngineDriver.Frame();
            for (int i = 0; i < 3; i++)
            {
                EngineDriver.Click(GameScenes.Cartoons.Text.gameObject);
            }
        }

        // In-game menu
        [Fact]
        public void InGameMenuStopsTimeRestartsAndGoesToTheMap()
        {
            BootWithPlayer();
            game.SceneManager.Instance.MoveToScene(GameScenes.Level1, false);
            // The level scene from before the load is passed, so EnterLevel waits for a new one.
            GameScenes.LevelScene level = EnterLevel(GameScenes.Level);

            EngineDriver.Click(level.MenuButton.gameObject);
            Assert.True(level.Menu.gameObject.activeSelf);
            // The open menu stops time; closing it with Escape sets the time scale back to 1.
            Assert.Equal(0, Time.timeScale);
            EngineDriver.PressKey(KeyCode.Escape);
            Assert.False(level.Menu.gameObject.activeSelf);
            Assert.Equal(1, Time.timeScale);

            EngineDriver.Click(level.MenuButton.gameObject);
            // Restart only asks first; nothing reloads until Yes.
            EngineDriver.Click(level.MenuRestart.gameObject);
            Transform simple = level.Menu.transform.Find("simple_panel");
            Assert.True(simple.gameObject.activeSelf);
            Assert.Equal("Restart", simple.Find("title").GetComponent<Text>().text);
            Assert.Equal("Start the level again?", simple.Find("PanelSmall/Header").GetComponent<Text>().text);
            EngineDriver.Click(level.SimpleYes.gameObject);
            // The restart reloads level_1 under the same name, so only a different LevelScene
            // shows that it happened.
            GameScenes.LevelScene again = EnterLevel(level);

            EngineDriver.Click(again.MenuButton.gameObject);
            EngineDriver.Click(again.MenuContinue.gameObject);
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.MainMenu, 10));
            EngineDriver.Run(0.2f);
            Assert.True(GameScenes.Menu.MapPanel.IsCurrent);
            // Leaving the level this way also marks the map as the scene to go to after a cartoon.
            Assert.Equal("MapScene", ProfileManager.GetString("AfterCartooneScene"));
        }

        // Through the loading scene into a new level_1; its start dialog read to the end.
        private static GameScenes.LevelScene EnterLevel(GameScenes.LevelScene before)
        {
            // The scene name alone would already match the old level_1 on a restart; the new
            // LevelScene must differ from the old one too.
            Assert.True(EngineDriver.RunUntil(() => GameScenes.Level != before && ActiveScene.GetActiveScene().name == GameScenes.Level1, 10));
            EngineDriver.Run(0.2f);
            GameScenes.LevelScene level = GameScenes.Level;
            SkipDialog(level);
            return level;
        }
    }
}
