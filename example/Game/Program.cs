using System;
using System.IO;
using game;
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
            string saves = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-saves-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saves);
            EngineDriver.PersistentDataPath = saves;
            Console.WriteLine("== Saved games go to " + saves);

            GameScenes.Register();
            EngineDriver.LoadFirstScene(GameScenes.MainMenu);
            EngineDriver.Frame();

            Step("The player panel asks for a name: type one, OK, close the panel");
            GameScenes.MenuScene menu = GameScenes.Menu;
            Expect(EngineDriver.RunUntil(() => menu.CreatePanel.IsCurrent, 5), "the create panel is open");
            menu.NameField.text = "";
            EngineDriver.Type(menu.NameField, "Alice!");
            EngineDriver.Click(menu.CreateOk.gameObject);
            Console.WriteLine("   " + menu.Welcome.text);
            EngineDriver.Click(menu.CloseButton.gameObject);
            EngineDriver.Run(0.2f);

            Step("Main menu: Play opens the map; choose level 1 and Play");
            menu = GameScenes.Menu;
            EngineDriver.Click(menu.PlayButton.gameObject);
            EngineDriver.Run(0.2f);
            EngineDriver.Click(menu.Levels[1].gameObject);
            Console.WriteLine("   " + EngineDriver.GetField<Text>(menu.SelectLevel, "LevelName").text);
            EngineDriver.Click(menu.LevelPlay.gameObject);
            Expect(EngineDriver.RunUntil(() => ActiveScene.GetActiveScene().name == GameScenes.Level1, 30),
                "level 1 is loaded");

            Step("Level 1: make coffee, serve the guest, take the money");
            GameScenes.LevelScene level = GameScenes.Level;
            EngineDriver.Run(0.2f);
            while (level.Dialog.gameObject.activeSelf)
            {
                EngineDriver.Click(level.DialogNext.gameObject);
            }
            EngineDriver.Click(level.Machine.gameObject);
            Expect(EngineDriver.RunUntil(() => level.Slots[0].gameObject.activeSelf, 5), "the coffee is in the inventory");
            Expect(EngineDriver.RunUntil(() => level.OrderBubble.activeSelf, 20), "the guest sits and orders");
            Console.WriteLine("   order: " + level.OrderItems[0].sprite.name);
            EngineDriver.Click(level.Place.gameObject);
            Expect(EngineDriver.RunUntil(() => !level.OrderBubble.activeSelf, 10), "the waiter brings the coffee");
            Expect(EngineDriver.RunUntil(() => level.OrderBubble.activeSelf && level.OrderItems[0].sprite == level.Payoff, 20), "the guest wants to pay");
            EngineDriver.Click(level.Place.gameObject);
            Expect(EngineDriver.RunUntil(() => level.Results.gameObject.activeInHierarchy, 60), "the level ends with the results");
            EngineDriver.Run(5);
            Console.WriteLine("   money " + level.MoneyBar.GetComponentInChildren<Text>().text + ", stars "
                + string.Join(" ", level.Results.GetComponentsInChildren<Image>().Select(i => i.fillAmount.ToString("0.00"))));

            Step("Back to the map");
            EngineDriver.Click(level.ResultsContinue.gameObject);
            Expect(EngineDriver.RunUntil(() => GameScenes.Menu.MapPanel.gameObject.activeInHierarchy && ActiveScene.GetActiveScene().name == GameScenes.MainMenu, 30),
                "the main menu opens on the map");
            EngineDriver.Run(0.2f);
            Console.WriteLine("   level 2 open: " + GameScenes.Menu.Levels[2].interactable);

            Step("The profile now holds");
            PrintProfile(saves);
            return 0;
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
