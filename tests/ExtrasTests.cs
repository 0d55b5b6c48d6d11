/*
 * These tests build the memory mini-game, a cartoon scene and the music list by hand, then drive
 * them with EngineDriver clicks and timed runs. They check what the player sees and what
 * ProfileManager or the disk ends up holding. BuildMemory is registered as scene level_61, and
 * EnterMemoryGame boots the game, moves there and waits out the opening preview. Food and
 * ShowsBack read a card's images by the child order BuildMemory gives them. BootWithMusicList
 * writes a track file into copied game data before booting, and Saved gives the path where a
 * track's copy lands.
 */
using System;
using System.IO;
using System.Linq;
using example;
using game;
using MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static example.GameScenes;
using ActiveScene = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
    // The extras example/Game does not visit (memory mini-game, cartoons, music list), built here as their scenes hold them.
    public class ExtrasTests : GameTest
    {
        /// <summary>
        /// Written as theme.mp3 into the copied data, then compared byte for byte with the saved
        /// copy to show that the save copied that very file.
        /// </summary>
        private static readonly byte[] Mp3 = { 0x49, 0x44, 0x33, 3, 0 };   // the start of an mp3 file

        /// <summary>
        /// Set only when level_61's builder runs, so these fields stay null until EnterMemoryGame
        /// has moved to that scene.
        /// </summary>
        private Desk desk;
        private MiniGameResult results;

        // The memory mini-game's level: the time bar, the desk of cards in a holder, the results.
        private void BuildMemory()
        {
            GameObject root = Root("Canvas");
            TimeBar bar = Add<TimeBar>("TimeBar", root.transform);
            RectTransform fill = (RectTransform)Node("Bar", bar.transform).transform;
            fill.sizeDelta = new Vector2(500, 30);
            EngineDriver.SetField(bar, "Bar", fill);
            // The star checks in MemoryPairsDropAndResultsSaveTheTimeBarsStars depend on these
            // four levels and on how long matching the pairs takes.
            EngineDriver.SetField(bar, "StarLevels", new float[] { 0, 10, 200, 210 });

            // A card: its face (awers), the food on it, its back (revers); clicked through its collider.
            Card card = Add<Card>("Card", Templates());
            card.gameObject.AddComponent<BoxCollider2D>();
            // GetComponentsInChildren lists the card's own Image first, then Food, then Revers,
            // giving indexes 0, 1 and 2 for Food and ShowsBack.
            card.gameObject.AddComponent<Image>();
            Add<Image>("Food", card.transform);
            Add<Image>("Revers", card.transform);

            desk = Add<Desk>("Desk", Node("Holder", root.transform).transform);
            desk.gameObject.AddComponent<GridLayoutGroup>();
            EngineDriver.SetField(desk, "CardPrefab", card);
            // 21 distinct food sprites; the tests expect 42 cards, with each food appearing
            // exactly twice.
            EngineDriver.SetField(desk, "CardTypes", Enumerable.Range(0, 21).Select(i => Blank<Sprite>("food_" + i)).ToArray());

            results = Add<MiniGameResult>("MiniGameResult", root.transform);
            results.gameObject.AddComponent<Panel>();
            EngineDriver.SetField(results, "title", Add<Text>("Title", results.transform));
            Transform stars = Node("Stars", results.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                Transform star = Node("Star" + i, stars).transform;
                Add<Image>("SilverStar", star);
                // A star counts as earned when its GoldStar is active, so each one starts hidden.
                Node("GoldStar", star).SetActive(false);
            }
            // Hidden at the start; the first memory test expects the results to show once every
            // pair is matched.
            results.gameObject.SetActive(false);
            root.SetActive(true);
        }

        private Card[] EnterMemoryGame()
        {
            // Registering the builder lets GoTo load level_61 through the loading scene like any
            // other scene.
            EngineDriver.RegisterScene("level_61", BuildMemory);
            Boot();
            GoTo("level_61");
            // One frame lets the scene's objects start before the timed run begins.
            EngineDriver.Frame();
            EngineDriver.Run(6);   // the cards show for 5 s, then turn
            return desk.GetComponentsInChildren<Card>();
        }

        private static string Food(Card card)
        {
            // Index 1 is the Food image, because the card's own face Image comes first.
            return card.GetComponentsInChildren<Image>()[1].sprite.name;
        }

        private static bool ShowsBack(Card card)
        {
            Image[] images = card.GetComponentsInChildren<Image>();
            // A card shows its back only when Revers is enabled and both the face and the food are
            // off.
            return images[2].enabled && !images[0].enabled && !images[1].enabled;
        }

        // Memory mini-game
        [Fact]
        public void MemoryPairsDropAndResultsSaveTheTimeBarsStars()
        {
            Card[] cards = EnterMemoryGame();
            var pairs = cards.GroupBy(Food).Select(p => p.ToArray()).ToArray();
            // 42 cards in 21 groups of 2: every food is dealt exactly twice.
            Assert.True(cards.Length == 42 && pairs.Length == 21 && pairs.All(p => p.Length == 2));
            // Fails if every pair sits next to each other in child order.
            Assert.Contains(pairs, p => Math.Abs(Array.IndexOf(cards, p[0]) - Array.IndexOf(cards, p[1])) > 1);
            Assert.All(cards, card => Assert.True(ShowsBack(card)));

            float y = pairs[0][0].transform.position.y;
            foreach (Card[] pair in pairs)
            {
                EngineDriver.Click(pair[0].gameObject);
                EngineDriver.Click(pair[1].gameObject);
                // Half a second per pair lets each match settle before the next two clicks.
                EngineDriver.Run(0.5f);
            }
            Assert.True(results.gameObject.activeSelf);
            Assert.Equal(100, ProfileManager.GetProperty("Star_1_Lvl_61"));
            Assert.InRange(ProfileManager.GetProperty("Star_2_Lvl_61"), 80, 99);
            // Three more seconds let the cards drop and the results' stars fill.
            EngineDriver.Run(3);
            Assert.True(pairs[0][0].transform.position.y < y - 5);
            Transform stars = results.transform.Find("Stars");
            Assert.True(stars.GetChild(1).Find("GoldStar").gameObject.activeSelf);
            Assert.False(stars.GetChild(2).Find("GoldStar").gameObject.activeSelf);
        }

        // Two cards of different pairs turn back and can be chosen again
        [Fact]
        public void MismatchedCardsCloseAgain()
        {
            Card[] cards = EnterMemoryGame();
            // b is the first card whose food differs from a's, so these two clicks can never make
            // a pair.
            Card a = cards[0], b = cards.First(c => Food(c) != Food(a));
            EngineDriver.Click(a.gameObject);
            EngineDriver.Click(b.gameObject);
            // After 0.3 s both faces are showing; a further 1.5 s turns both back over.
            EngineDriver.Run(0.3f);
            Assert.False(ShowsBack(a) || ShowsBack(b));
            EngineDriver.Run(1.5f);
            Assert.True(ShowsBack(a) && ShowsBack(b));
            // Still 42 cards left: a mismatch removes none.
            Assert.Equal(42, EngineDriver.GetField<int>(desk, "CardLeft"));
            EngineDriver.Click(a.gameObject);
            EngineDriver.Run(0.5f);
            Assert.False(ShowsBack(a));
        }

        // Cartoons
        [Fact]
        public void CartoonsShowTheirTextsInTurnThenTheStoredScene()
        {
            Boot();
            ProfileManager.SetString("AfterCartooneScene", GameScenes.Level1);
            GoTo(Cartoon1);
            EngineDriver.Frame();
            Text text = Cartoons.Text;
            Transform pictures = Cartoons.First.transform;
            Assert.Equal("Once upon a time a girl dreamed of her own little café.", text.text);
            Assert.True(pictures.GetChild(0).gameObject.activeSelf && !pictures.GetChild(1).gameObject.activeSelf);

            // Just over ten seconds without a click moves the cartoon on to its second text and
            // picture.
            EngineDriver.Run(10.2f);
            Assert.Equal("She found an empty house on a sunny street.", text.text);
            Assert.True(pictures.GetChild(1).gameObject.activeSelf);

            // A click moves on without waiting, and after one frame the first set of pictures is
            // hidden.
            EngineDriver.Click(text.gameObject);
            EngineDriver.Frame();
            Assert.False(Cartoons.First.gameObject.activeSelf);
            Assert.Equal("And the very first guests were already at the door!", text.text);
            EngineDriver.Click(text.gameObject);
            Assert.True(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Level1, 10));
            Assert.Equal(1, GameController.CurrentLevelNumber);
        }

        // Boots with the game data read from a copy holding StreamingAssets/Music/theme.mp3, then builds the
        // music list (its tracks; an item prefab with a name, a play toggle and a save button).
        private MusicListCe BootWithMusicList(params string[] files)
        {
            // The copy and the track file must exist before Boot so that the game reads its data
            // from them.
            string data = UseCopyOfGameData();
            string music = Directory.CreateDirectory(Path.Combine(data, "StreamingAssets", "Music")).FullName;
            File.WriteAllBytes(Path.Combine(music, "theme.mp3"), Mp3);
            Boot();

            GameObject item = Node("Track", Templates());
            Add<Text>("Name", item.transform);
            Add<Toggle>("Play", item.transform);
            Add<Button>("Save", item.transform);
            GameObject root = Root("MusicList");
            MusicListCe list = root.AddComponent<MusicListCe>();
            list.MusicTrackPrefab = item;
            list.SaveText = Add<Text>("SaveText", root.transform);
            // Each clip lasts 2 + i seconds (theme 2 s, waltz 3 s), so after 2.5 s theme has ended
            // and waltz is playing.
            list.MusicTracks = files.Select((file, i) =>
            {
                MusicTrackItem track = ScriptableObject.CreateInstance<MusicTrackItem>();
                // Only theme.mp3 is written, so a track with any other name has no file behind it.
                track.Filename = file;
                track.MusicTrack = new AudioClip { name = file, length = 2 + i };
                return track;
            }).ToList();
            root.SetActive(true);
            return list;
        }

        private string Saved(string file)
        {
            // Product name, a space, the track name and .mp3, inside AudioSavePath, which GameTest
            // points into the temporary folder.
            return Path.Combine(GameController.AudioSavePath, Application.productName + " " + file + ".mp3");
        }

        // Music list
        [Fact]
        public void MusicListPlaysTracksInTurnAndSavesOne()
        {
            MusicListCe list = BootWithMusicList("theme", "waltz");
            Toggle[] play = list.GetComponentsInChildren<Toggle>();
            Assert.Equal(new[] { "theme", "waltz" }, play.Select(t => t.transform.parent.GetComponentInChildren<Text>().text));
            // The boot object's music source; playing a track from the list must stop it.
            AudioSource music = EngineDriver.GetField<AudioSource>(GameScenes.Menu.Boot.GetComponent<CSoundManager>(), "musicSource");
            AudioSource player = list.GetComponent<AudioSource>();

            EngineDriver.Click(play[0].gameObject);
            Assert.False(music.isPlaying);
            Assert.True(player.isPlaying && player.clip.name == "theme");
            EngineDriver.Run(2.5f);
            Assert.True(!play[0].isOn && play[1].isOn && player.isPlaying && player.clip.name == "waltz");
            // Clicking the toggle of the track that is playing stops the player.
            EngineDriver.Click(play[1].gameObject);
            Assert.False(player.isPlaying);

            // The first Save button belongs to theme, the first track.
            EngineDriver.Click(list.GetComponentsInChildren<Button>()[0].gameObject);
            Assert.Equal(Mp3, File.ReadAllBytes(Saved("theme")));
            // After 0.2 s the saved message shows; 4.5 s later it is hidden again.
            EngineDriver.Run(0.2f);
            Assert.True(list.SaveText.enabled);
            Assert.Equal("File saved to folder " + GameController.AudioSavePath, list.SaveText.text);
            EngineDriver.Run(4.5f);
            Assert.False(list.SaveText.enabled);
        }

        // A track already saved is not copied again; a track without its file copies nothing
        [Fact]
        public void SavedTrackIsNotCopiedAgain()
        {
            MusicListCe list = BootWithMusicList("theme", "intro");
            Directory.CreateDirectory(GameController.AudioSavePath);
            File.WriteAllText(Saved("theme"), "saved before");
            Button[] save = list.GetComponentsInChildren<Button>();
            EngineDriver.Click(save[0].gameObject);
            EngineDriver.Click(save[1].gameObject);
            Assert.Equal("saved before", File.ReadAllText(Saved("theme")));
            // intro has no source file, so no copy may appear.
            Assert.False(File.Exists(Saved("intro")));
        }
    }
}
