/*
 * Runs the game without a screen as a scripted play-through. It sets the save folder, registers
 * and boots the scenes through EngineDriver, then clicks buttons, types text and advances frames
 * the way a player would. Each step waits on a condition with RunUntil and passes the outcome to
 * Expect, which prints ok or NOT and ends the process with exit code 1 at the first failure.
 * GameScenes gives typed access to the current scene's widgets, so the menu and level are fetched
 * again after each scene change. The run ends by printing the files the game saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ActiveScene = UnityEngine.SceneManagement.SceneManager;

namespace example
{
    // The start of the game: the engine's part. Points the paths, registers the scenes, boots the first
    // scene and then plays as a player: creates a player, opens level 1 from the map, serves the clients
    // until the level ends and looks at the results. The game's log (Debug.Log) goes to the console.
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The save folder is the first argument if one is given, otherwise a new temp folder
            // with a GUID in its name, so a run without arguments never sees the saves of an
            // earlier run.
            string saves = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-saves-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saves);
            // This is set before any scene is loaded, so scripts that read the save folder while
            // the first scene boots get this path.
            EngineDriver.PersistentDataPath = saves;
            Console.WriteLine("== Saved games go to " + saves);

            GameScenes.Register();
            EngineDriver.LoadFirstScene(GameScenes.MainMenu);
            EngineDriver.Frame();

            Step("The player panel: on a first start it asks for a name; type one (a refused char too), OK, close the panel");
            GameScenes.MenuScene menu = GameScenes.Menu;
            EngineDriver.Run(0.2f);
            // The create panel only shows when no player was loaded. A save folder passed in with
            // an existing profile takes the else branch.
            if (menu.CreatePanel.IsCurrent)
            {
                Console.WriteLine("   the create panel is open, proposing \"" + menu.NameField.text + "\"");
                menu.NameField.text = "";   // the proposed name is selected: typing replaces it
                EngineDriver.Type(menu.NameField, "Alice!");
                EngineDriver.Click(menu.CreateOk.gameObject);
                Expect(!menu.CreatePanel.gameObject.activeSelf, "player created: " + menu.Welcome.text);
                EngineDriver.Click(menu.CloseButton.gameObject);
                EngineDriver.Run(0.2f);
            }
            else
            {
                Console.WriteLine("   the last player is loaded: " + menu.Welcome.text);
            }

            Step("Main menu: Play opens the map; choose level 1 and Play");
            menu = GameScenes.Menu;
            EngineDriver.Click(menu.PlayButton.gameObject);
            EngineDriver.Run(0.2f);
            // Levels is indexed by level number, so index 1 is level 1. The final check reads
            // indexes 2 and 3 the same way.
            Expect(menu.Levels[1].interactable, "the map shows level 1 open");
            EngineDriver.Click(menu.Levels[1].gameObject);
            Expect(menu.SelectLevel.gameObject.activeSelf, "the level's description: " + EngineDriver.GetField<Text>(menu.SelectLevel, "LevelName").text);
            EngineDriver.Click(menu.LevelPlay.gameObject);
            // The wait has two stages. The loading scene must fill its bar within a limit of 10,
            // and then the level scene must become active within a limit of 30.
            Expect(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Loading && GameScenes.LoadingScreen.Bar.fillAmount >= 1, 10),
                "the loading scene fills its bar");
            Expect(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Level1, 30), "level 1 is loaded");

            Step("Level 1: make coffee, serve the guest, take the money");
            GameScenes.LevelScene level = GameScenes.Level;
            EngineDriver.Run(0.2f);
            // Next is clicked until the dialog hides, so every intro page is gone before the
            // machine is touched.
            while (level.Dialog.gameObject.activeSelf)
            {
                EngineDriver.Click(level.DialogNext.gameObject);
            }
            EngineDriver.Click(level.Machine.gameObject);
            Expect(EngineDriver.RunUntil(() => level.Slots[0].gameObject.activeSelf, 5), "the coffee is in the inventory");
            Expect(EngineDriver.RunUntil(() => Wants(level, level.Coffee), 20), "a guest sits and orders coffee");
            // The same Place button is clicked twice. Here it hands over the coffee, and after the
            // meal it takes the payment.
            EngineDriver.Click(level.Place.gameObject);
            Expect(EngineDriver.RunUntil(() => !level.OrderBubble.activeSelf, 10), "the waiter brings the coffee");
            Expect(EngineDriver.RunUntil(() => Wants(level, level.Payoff), 20), "the guest has eaten and wants to pay");
            EngineDriver.Click(level.Place.gameObject);
            Expect(EngineDriver.RunUntil(() => level.Results.gameObject.activeInHierarchy, 60), "the level's time is over: the results");
            // Five more seconds run before the money and stars are read from the results.
            EngineDriver.Run(5);
            // Each star is printed as its Image fill amount with two decimals, for example "1.00
            // 0.50 0.00".
            Console.WriteLine("   " + EngineDriver.GetField<Text>(level.Results, "title").text + ": money " + level.MoneyBar.GetComponentInChildren<Text>().text
                + ", stars " + string.Join(" ", level.Results.GetComponentsInChildren<Image>().Select(i => i.fillAmount.ToString("0.00"))));

            Step("Continue: back to the map");
            EngineDriver.Click(level.ResultsContinue.gameObject);
            Expect(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.MainMenu, 30), "the main menu is loaded");
            EngineDriver.Run(0.2f);
            menu = GameScenes.Menu;
            Expect(menu.MapPanel.IsCurrent && menu.Levels[2].interactable && !menu.Levels[3].interactable, "it opens on the map: level 2 open now, level 3 locked");

            Step("The profile now holds");
            PrintProfile(saves);
            // The run only gets here when every Expect passed, because the first failed one exits
            // with 1.
            return 0;
        }

        // The guest's order bubble shows that item.
        static bool Wants(GameScenes.LevelScene level, Sprite item)
        {
            // All three conditions must hold: the bubble is visible in the hierarchy, the first
            // item slot is active, and that slot shows this exact sprite. Only the first slot is
            // checked.
            return level.OrderBubble.activeInHierarchy && level.OrderItems[0].gameObject.activeSelf && level.OrderItems[0].sprite == item;
        }

        static void Step(string what)
        {
            Console.WriteLine();
            Console.WriteLine("== " + what);
        }

        static void Expect(bool ok, string what)
        {
            Console.WriteLine((ok ? "   ok: " : "   NOT: ") + what);
            if (!ok)
            {
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// This lists only the files directly in the save folder, not those in subfolders, and
        /// prints each one's full text.
        /// </summary>
        static void PrintProfile(string saves)
        {
            foreach (string file in Directory.GetFiles(saves))
            {
                Console.WriteLine("-- " + Path.GetFileName(file));
                Console.WriteLine(File.ReadAllText(file));
            }
        }
    }
}
