/*
 * Builds four Unity scenes in code (main menu, loading screen, one café level, a cartoon intro)
 * and returns a record of each scene's clickable and inspectable objects. Every builder grows its
 * hierarchy through the same chain: Root makes a parentless inactive node, Node and Add hang
 * children under it, MakeButton and OnPointer wire input, SubPanel makes closed child panels, and
 * EngineDriver.SetField fills serialized fields by name. Button callbacks are lambdas over the
 * scene record `s`, so they read its fields when clicked, not when created. A field such as s.Main
 * or s.Map can therefore be assigned after the button that uses it. Templates that must never wake
 * share one inactive holder, created on first use and reused by later builds.
 */
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace example
{
    // The scenes the game visits, built in code as Unity's scene loading would build them: every object
    // with its components, the serialized fields set by name, the UI events wired as in the inspector.
    // A builder puts its content under roots that stay inactive until the fields are set, then switches
    // them on, so Awake and OnEnable see a finished scene. Each builder returns the objects a player
    // (or a test) clicks; Register() hands the builders to the engine, keeping the last built scene.
    public static class GameScenes
    {
        /// <summary>
        /// Scene names double as the keys given to EngineDriver.RegisterScene. LevelCount sets how
        /// many level buttons the map gets and the map's debug_levels_count. PlayerSlots sets how
        /// many player buttons the player panel gets.
        /// </summary>
        public const string MainMenu = "MainMenuScene", Loading = "LoadingScene", Level1 = "level_1", Cartoon1 = "cartoon_1";
        public const int LevelCount = 12, PlayerSlots = 4;

        /// <summary>
        /// Each property is set only by the lambdas in Register, and the setter is private. Each
        /// one therefore refers to the records of the last build of its scene, and stays null until
        /// that scene has been built once.
        /// </summary>
        public static MenuScene Menu { get; private set; }
        public static LoadingScene LoadingScreen { get; private set; }
        public static LevelScene Level { get; private set; }
        public static CartoonsScene Cartoons { get; private set; }

        public static void Register()
        {
            // The lambda's value is the assignment's value, so the engine receives the freshly
            // built record, and the property is updated in the same step.
            EngineDriver.RegisterScene(MainMenu, () => Menu = BuildMainMenu());
            EngineDriver.RegisterScene(Loading, () => LoadingScreen = BuildLoading());
            EngineDriver.RegisterScene(Level1, () => Level = BuildLevel());
            EngineDriver.RegisterScene(Cartoon1, () => Cartoons = BuildCartoons());
        }

        // ---- MainMenuScene: the boot object, the main menu, the player panel, the map ----

        public class MenuScene
        {
            /// <summary>
            /// The boot object holding GameController. It is a parentless object that starts
            /// active, so it is not gated like the canvas.
            /// </summary>
            public GameObject Boot;
            public CMainMenuScene Main;
            public Panel MainMenuPanel;
            /// <summary>
            /// These buttons are created under MainMenuPanel. Their callbacks are wired in
            /// BuildMainMenu.
            /// </summary>
            public Button PlayButton, PlayerButton, AchievementsButton, QuitButton;
            /// <summary>
            /// CollectorsOnly is the achievements button's own object, not a separate one.
            /// StandardOnly is the buy-full-version button's object.
            /// </summary>
            public GameObject CollectorsOnly, StandardOnly;
            public Image Logo;

            public PlayerControl Players;
            public Panel PlayerPanel, CreatePanel, DeletePanel, MessagePanel;
            /// <summary>
            /// Filled in slot order, so PlayerButtons[i] is the button that calls ButtonClick(i).
            /// </summary>
            public List<Button> PlayerButtons = new List<Button>();
            public Button CreateButton, DeleteButton, SelectButton, CloseButton;
            public InputField NameField;
            public Button CreateOk, CreateCancel, DeleteYes, DeleteNo, MessageOk;
            /// <summary>
            /// The same list instance as the PlayerControl's modeButtons, in the order of the
            /// DIFFICULTY_NAMES enum names.
            /// </summary>
            public List<Toggle> Modes;
            public Text Welcome, Message;

            public CMapScene Map;
            public Panel MapPanel;
            public RectTransform Move;
            /// <summary>
            /// Keyed by level number, 1 to LevelCount inclusive. The key is not a zero-based index.
            /// </summary>
            public Dictionary<int, Button> Levels = new Dictionary<int, Button>();
            public GameObject Pointer, Bubble;
            public Button LeftButton, RightButton, BackButton, PlayLastButton;
            /// <summary>
            /// Eight buttons, in order cartoon_1 to cartoon_8.
            /// </summary>
            public List<Button> Cartoons = new List<Button>();
            public Image BlackScreen;
            public LevelDescription SelectLevel;
            public Button LevelPlay, LevelClose;

            public Panel AchievementsPanel;
            public AchivmentList AchievementList;
            public Achivment AchievementPopup;
        }

        public static MenuScene BuildMainMenu()
        {
            // The record is created before any lambda that captures it, so every callback below
            // reads this one instance.
            var s = new MenuScene();
            s.Boot = new GameObject("GameController");
            s.Boot.AddComponent<GameController>();

            // The canvas stays inactive until the end of this method, so GameController's child UI
            // components do not run Awake or OnEnable early. The boot object is separate and is
            // not held back.
            GameObject canvas = Root("Canvas_UI");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<Animator>();
            Transform ui = canvas.transform;

            s.Logo = Add<Image>("Logo", ui);
            s.Logo.sprite = Blank<Sprite>("logo_default");
            s.Logo.gameObject.AddComponent<CLogoChange>();

            // The main menu: play opens the map, the player button the player panel.
            s.MainMenuPanel = Add<Panel>("MainMenuPanel", ui);
            Transform menu = s.MainMenuPanel.transform;
            // s.MapPanel and s.Main are still null here. They are assigned later, in BuildMap and
            // just before activation, and are only read when the button is clicked.
            s.PlayButton = MakeButton("PlayButton", menu, () => { s.MapPanel.Open(); s.Main.MoveToMapScene(); });
            s.PlayerButton = MakeButton("PlayerButton", menu, () => s.PlayerPanel.Open());
            // The welcome text sits inside the player button. BuildPlayerPanel hands it to
            // PlayerControl as playerNameOnButton.
            s.Welcome = Add<Text>("Text", s.PlayerButton.transform);
            // s.AchievementsPanel is created further down. The lambda reads it only when clicked.
            s.AchievementsButton = MakeButton("AchievementsButton", menu, () => s.AchievementsPanel.Open());
            s.AchievementsButton.gameObject.AddComponent<DisableIfNotCE>();
            s.CollectorsOnly = s.AchievementsButton.gameObject;
            // No click handler. The button exists only so DisableIfCE can hide it.
            s.StandardOnly = MakeButton("BuyFullVersionButton", menu, null).gameObject;
            s.StandardOnly.AddComponent<DisableIfCE>();
            s.QuitButton = MakeButton("QuitButton", menu, () => s.Main.QuitGame());

            // The player panel must exist before the map, because both are children of the
            // main-menu panel. It also comes first in sibling order under the canvas.
            BuildPlayerPanel(s, ui);
            BuildMap(s, ui);

            // A closed child of the main menu. Like the achievements button, it carries
            // DisableIfNotCE.
            s.AchievementsPanel = SubPanel("AchievementsPanel", ui, s.MainMenuPanel);
            s.AchievementsPanel.gameObject.AddComponent<DisableIfNotCE>();
            MakeButton("CloseButton", s.AchievementsPanel.transform, () => s.AchievementsPanel.Close());
            s.AchievementList = Add<AchivmentList>("List", s.AchievementsPanel.transform);
            // The award template lives under the inactive Templates holder, so the list receives
            // an object that has never woken.
            EngineDriver.SetField(s.AchievementList, "AwardPrefab", AwardTemplate());

            s.AchievementPopup = AchievementPopup(ui);

            // Added last, it starts after the player panel: back from a level, the panel (closing itself
            // for the loaded player) has given the main menu back before the map opens over it.
            s.Main = canvas.AddComponent<CMainMenuScene>();
            // Activating the root wakes every component under it, in hierarchy order. Components
            // added to inactive objects run Awake and OnEnable only now.
            canvas.SetActive(true);
            return s;
        }

        static void BuildPlayerPanel(MenuScene s, Transform ui)
        {
            // SubPanel leaves the panel inactive. The next line turns it back on, so the player
            // panel is open as soon as the canvas activates.
            s.PlayerPanel = SubPanel("PlayerPanel", ui, s.MainMenuPanel);
            s.PlayerPanel.gameObject.SetActive(true);
            Transform panel = s.PlayerPanel.transform;
            // The same component is stored both in the record and in the local `pc`. `pc` is
            // captured by every player-panel callback below.
            PlayerControl pc = s.Players = s.PlayerPanel.gameObject.AddComponent<PlayerControl>();

            // Each slot adds one Text here, so textFields[i] is the name label of the button that
            // reports index i.
            pc.textFields = new List<Text>();
            Transform list = Node("Players", panel).transform;
            for (int i = 0; i < PlayerSlots; i++)
            {
                // The copy is needed: a lambda that captured `i` directly would see its final
                // value, PlayerSlots (4), in every slot.
                int index = i;
                Button slot = MakeButton("Player" + i, list, () => pc.ButtonClick(index));
                slot.gameObject.AddComponent<Image>();
                pc.textFields.Add(Add<Text>("Name", slot.transform));
                s.PlayerButtons.Add(slot);
            }
            // The same Button is stored in the record and in PlayerControl's CreateButton. The two
            // must not diverge.
            s.CreateButton = pc.CreateButton = MakeButton("CreateButton", panel, () => pc.ActivateCreatePanel(true));
            // s.DeletePanel is assigned further down, before any click can happen.
            s.DeleteButton = MakeButton("DeleteButton", panel, () => s.DeletePanel.Open());
            s.SelectButton = MakeButton("OkButton", panel, () => pc.SelectActivePlayer());
            s.CloseButton = MakeButton("CloseButton", panel, () => pc.ClosePanel());
            pc.playerNameOnButton = s.Welcome;

            // Difficulty: one toggle per DIFFICULTY_NAMES, in a group.
            GameObject modes = Node("Modes", panel);
            ToggleGroup group = modes.AddComponent<ToggleGroup>();
            pc.modeButtons = new List<Toggle>();
            foreach (string mode in System.Enum.GetNames(typeof(DIFFICULTY_NAMES)))
            {
                // The index is taken before the toggle is added, so it is zero-based and follows
                // the names' order. For example, the third enum name gets index 2.
                int index = pc.modeButtons.Count;
                Toggle toggle = Add<Toggle>(mode, modes.transform);
                toggle.group = group;
                // Toggles in a group fire for both the one turned off and the one turned on. Only
                // the toggle being switched on calls ReSetDifficulty.
                toggle.onValueChanged.AddListener(on => { if (on) pc.ReSetDifficulty(index); });
                pc.modeButtons.Add(toggle);
            }
            s.Modes = pc.modeButtons;

            // The create, delete and message panels are closed children of the player panel. They
            // are assigned to both the record and PlayerControl.
            s.CreatePanel = pc.createPanel = SubPanel("CreatePanel", panel, s.PlayerPanel);
            s.NameField = pc.inputField = Add<InputField>("InputField", s.CreatePanel.transform);
            // The new text is ignored. PlayerControl reads the field itself through its
            // inputField.
            s.NameField.onValueChanged.AddListener(text => pc.OnTextChange());
            s.CreateOk = pc.createPanelOkButton = MakeButton("OkButton", s.CreatePanel.transform, () => pc.CreateNewPlayer());
            s.CreateCancel = pc.createPanelCanselButton = MakeButton("CancelButton", s.CreatePanel.transform, () => pc.ActivateCreatePanel(false));

            s.DeletePanel = pc.deletePanel = SubPanel("DeletePanel", panel, s.PlayerPanel);
            Add<Text>("Header", Node("PanelSmall", s.DeletePanel.transform).transform);
            // The confirm panel is closed before the delete call.
            s.DeleteYes = MakeButton("YesButton", s.DeletePanel.transform, () => { s.DeletePanel.Close(); pc.DeleteActivePlayer(); });
            s.DeleteNo = MakeButton("NoButton", s.DeletePanel.transform, () => s.DeletePanel.Close());

            s.MessagePanel = pc.mesagePanel = SubPanel("MessagePanel", panel, s.PlayerPanel);
            s.Message = pc.messageField = Add<Text>("Text", s.MessagePanel.transform);
            s.MessageOk = MakeButton("OkButton", s.MessagePanel.transform, () => s.MessagePanel.Close());
        }

        static void BuildMap(MenuScene s, Transform ui)
        {
            s.MapPanel = SubPanel("MapPanel", ui, s.MainMenuPanel);
            Transform map = s.MapPanel.transform;

            // Every level button is positioned inside Move, so moving this one transform scrolls
            // the whole map.
            s.Move = (RectTransform)Node("Move", map).transform;
            // Only the standard levels are built. The ExtraLevels node stays empty.
            Transform levels = Node("StandartLevels", s.Move).transform;
            Node("ExtraLevels", s.Move);
            s.Pointer = Node("pointer", levels);
            // The loop runs from 1, so button names and Levels keys match level numbers: level_1
            // through level_12.
            for (int i = 1; i <= LevelCount; i++)
            {
                // Children as LevelButton reads them: 0 and 1 shown when open, 2..5 the stars.
                Button level = MakeButton("level_" + i, levels, null);
                level.gameObject.AddComponent<Image>();
                // Buttons are spaced 200 units apart along x. Level 1 sits at 0 and level 12 at
                // 2200.
                level.transform.localPosition = new Vector3((i - 1) * 200, 0, 0);
                level.gameObject.AddComponent<LevelButton>();
                // `level` is declared inside the loop, so each pointer lambda refers to its own
                // button. s.Map is read at event time, after it is assigned.
                OnPointer(level.gameObject, EventTriggerType.PointerEnter).AddListener(e => s.Map.ShowBubble(level));
                OnPointer(level.gameObject, EventTriggerType.PointerExit).AddListener(e => s.Map.HideBubble());
                Add<Text>("Index", level.transform);
                Add<Image>("Frame", level.transform);
                // Four stars per level, Star_0 to Star_3, each with its own Animator.
                for (int j = 0; j < 4; j++)
                {
                    Add<Image>("Star_" + j, level.transform).gameObject.AddComponent<Animator>();
                }
                s.Levels[i] = level;
            }

            // The map's own buttons: a closing child panel gives these back, the levels keep what CMapScene set.
            GameObject buttons = Node("Buttons", map);
            // This node, not the map panel itself, is set as the map's ButtonHolder.
            s.MapPanel.ButtonHolder = buttons;
            s.BackButton = MakeButton("BackButton", buttons.transform, () => s.MapPanel.Close());
            s.PlayLastButton = MakeButton("PlayLastButton", buttons.transform, () => s.Map.PlayLastLevel());
            // Left and right are left unwired here. They are handed to CMapScene as GameObjects
            // further down.
            s.LeftButton = MakeButton("LeftButton", buttons.transform, null);
            s.RightButton = MakeButton("RightButton", buttons.transform, null);
            // Eight cartoon buttons, fixed. The count does not follow LevelCount.
            for (int i = 1; i <= 8; i++)
            {
                Button cartoon = MakeButton("cartoon_" + i, buttons.transform, null);
                // Each cartoon button asks the map to move to itself. `cartoon` is fresh in each
                // iteration, so every handler gets its own button.
                cartoon.onClick.AddListener(() => s.Map.MoveTo(cartoon));
                OnPointer(cartoon.gameObject, EventTriggerType.PointerEnter).AddListener(e => s.Map.ShowNamedBubble(cartoon));
                OnPointer(cartoon.gameObject, EventTriggerType.PointerExit).AddListener(e => s.Map.HideBubble());
                s.Cartoons.Add(cartoon);
            }

            s.BlackScreen = Add<Image>("BlackScreen", map);
            // The black screen and the bubble start hidden. They are handed to CMapScene below.
            s.BlackScreen.gameObject.SetActive(false);
            s.Bubble = Node("bubble", map);
            Add<Image>("Image", s.Bubble.transform);
            Add<Text>("Text", s.Bubble.transform);
            s.Bubble.SetActive(false);

            Transform cePanels = Node("CE_Panels", map).transform;
            Node("BuyLevelsPanel", cePanels);
            Node("NewLevelsPanel", cePanels);

            // The chosen level's description with its Play button.
            Panel select = SubPanel("SelectLevelPanel", map, s.MapPanel);
            s.SelectLevel = select.gameObject.AddComponent<LevelDescription>();
            // The Play button gets no handler here. It is passed to LevelDescription through its
            // PlayButton field.
            s.LevelPlay = MakeButton("PlayButton", select.transform, null);
            s.LevelClose = MakeButton("CloseButton", select.transform, () => select.Close());
            EngineDriver.SetField(s.SelectLevel, "LevelName", Add<Text>("LevelName", select.transform));
            // Exactly two task images, in the order Task0, Task1.
            EngineDriver.SetField(s.SelectLevel, "TaskImages", new[] { Add<Image>("Task0", select.transform), Add<Image>("Task1", select.transform) });
            EngineDriver.SetField(s.SelectLevel, "PlayButton", s.LevelPlay);

            // CMapScene is added last in the map so its references can be filled before the canvas
            // wakes. The level and cartoon lambdas above reach it through s.Map.
            s.Map = s.MapPanel.gameObject.AddComponent<CMapScene>();
            s.Map.bubble = s.Bubble;
            s.Map.debug_levels_count = LevelCount;
            // The arrows are given to CMapScene as GameObjects rather than as Buttons.
            EngineDriver.SetField(s.Map, "LeftButton", s.LeftButton.gameObject);
            EngineDriver.SetField(s.Map, "RightButton", s.RightButton.gameObject);
            EngineDriver.SetField(s.Map, "BlackScreen", s.BlackScreen);
        }

        // The achievement that slides in: child 0 its picture, child 3 its text.
        static Achivment AchievementPopup(Transform parent)
        {
            // A UI node under the given parent, active from the start. It wakes together with its
            // canvas.
            GameObject popup = Node("AchievmentPanel", parent);
            Add<Image>("Image", popup.transform);
            Add<Image>("Frame", popup.transform);
            Add<Text>("Title", popup.transform);
            Add<Text>("Text", popup.transform);
            // The component goes on after the four children, so they already exist when it wakes.
            return popup.AddComponent<Achivment>();
        }

        // One award of the achievement list: its own image, the award's picture, its texts; the hover
        // shades it (wired in the inspector, so that each copy shades itself).
        static Achivment AwardTemplate()
        {
            // Parented to the inactive Templates holder, so the award and its Achivment never run
            // Awake.
            GameObject award = Node("Award", Templates());
            award.AddComponent<Image>();
            Add<Image>("Picture", award.transform);
            Add<Text>("text", award.transform);
            Add<Text>("result", award.transform);
            Achivment achivment = award.AddComponent<Achivment>();
            // Persistent listeners are stored as serialized data, unlike AddListener. This is what
            // the preceding comment relies on for copies.
            EngineDriver.AddPersistentListener(OnPointer(award, EventTriggerType.PointerEnter), achivment.MouseOver);
            EngineDriver.AddPersistentListener(OnPointer(award, EventTriggerType.PointerExit), achivment.MouseExit);
            return achivment;
        }

        // ---- LoadingScene ----

        public class LoadingScene
        {
            public CLoadingScene Loader;
            public Image Bar;
        }

        public static LoadingScene BuildLoading()
        {
            var s = new LoadingScene();
            // Same gating as the menu: the canvas is inactive until CLoadingScene has its fields.
            GameObject canvas = Root("Canvas");
            canvas.AddComponent<Canvas>();
            s.Bar = Add<Image>("ProgressBar", canvas.transform);
            // A child of the progress bar that starts hidden.
            Node("LevelReady", s.Bar.transform).SetActive(false);
            s.Loader = canvas.AddComponent<CLoadingScene>();
            // The bar is stored in the record and also given to the loader as its progress image.
            s.Loader.progress = s.Bar;
            s.Loader.Photo = Add<Image>("Photo", canvas.transform);
            s.Loader.Name = Add<Text>("Name", canvas.transform);
            s.Loader.QuoteText = Add<Text>("Quote", canvas.transform);
            canvas.SetActive(true);
            return s;
        }

        // ---- level_1: a café with one table, a waiter, a coffee machine, one guest ----

        public class LevelScene
        {
            public LevelController Controller;
            public Panel InterfacePanel;
            public CWaypoints Waypoints;
            public Sprite Coffee, Payoff, Photo;
            public ClientQueue Queue;
            public Client ClientTemplate;
            public ClientPlace Place;
            public GameObject OrderBubble;
            public List<Image> OrderItems = new List<Image>();
            public Worker Waiter;
            /// <summary>
            /// The coffee machine: an InteractableObject that also carries a WorkerController and
            /// an Output.
            /// </summary>
            public Interactable.InteractableObject Machine;
            public Inventory Inventory;
            /// <summary>
            /// The inventory's three slot buttons, in order Slot0 to Slot2.
            /// </summary>
            public List<Button> Slots = new List<Button>();
            public MoneyBar MoneyBar;
            public MiniGameResult Results;
            public Button ResultsContinue;
            public Dialog Dialog;
            public Button DialogNext;
            public InGameMenu Menu;
            public Button MenuButton, MenuContinue, MenuRestart, SimpleYes;
            public ShopPanel Shop;
            public Button ShopBuy;
            public ImageUpgrade Upgrade;
            public UpgradableImage Upgradable;
            public Achivment AchievementPopup;
        }

        // Waypoints (x, y), with the property of each: the guests' entrance, the table's approach and seat,
        // the waiter's stand at the table (the table's own point is a leaf of it), the waiter's home, and
        // the coffee machine's stand and leaf.
        static readonly Vector2[] Points =
        {
            new Vector2(-8, -4), new Vector2(0, -4), new Vector2(0, -2), new Vector2(3, -4),
            new Vector2(3, -2), new Vector2(6, -4), new Vector2(6, -1), new Vector2(6, 1)
        };
        /// <summary>
        /// Read as pairs, so the edges are 0–1, 1–2, 1–3, 3–4, 3–5, 5–6 and 6–7. Every vertex is
        /// linked and no edge repeats. The array length must stay even, or the loop below reads
        /// past its end.
        /// </summary>
        static readonly int[] Edges = { 0, 1, 1, 2, 1, 3, 3, 4, 3, 5, 5, 6, 6, 7 };
        /// <summary>
        /// These are indices into Points. For example, Home is 5, which is (6, -4), and MachineLeaf
        /// is 7, which is (6, 1).
        /// </summary>
        const int Entrance = 0, Seat = 2, Table = 4, Home = 5, MachineLeaf = 7;

        public static LevelScene BuildLevel()
        {
            var s = new LevelScene();
            // The sprites are created first because both the UI and the world builders use them.
            s.Coffee = Blank<Sprite>("coffee");
            s.Payoff = Blank<Sprite>("payoff");
            s.Photo = Blank<Sprite>("photo");

            GameObject ways = Root("Waypoints");
            Graph graph = ways.AddComponent<Graph>();
            for (int i = 0; i < Points.Length; i++)
            {
                // Only the vertex at index Home gets a property. All other vertices get an empty
                // string.
                graph.points.Add(new GraphVertice { point = Points[i], property = i == Home ? "isHome_WAITER" : "" });
            }
            for (int i = 0; i < Edges.Length; i += 2)
            {
                graph.edges.Add(new Edge { first = Edges[i], second = Edges[i + 1] });
            }
            // CWaypoints is added after the graph is complete, on a root that is still inactive.
            s.Waypoints = ways.AddComponent<CWaypoints>();

            // The UI comes first because it creates s.Controller, which the activation steps below
            // use.
            BuildLevelUI(s);
            GameObject world = Root("Cafe");
            BuildGuests(s, world.transform);
            BuildStaff(s, world.transform);

            // The three roots are activated in order: waypoints, controller canvas, café. Each
            // SetActive wakes that hierarchy, so the graph is awake before the controller, and
            // both before the guests and staff.
            ways.SetActive(true);
            s.Controller.gameObject.SetActive(true);
            world.SetActive(true);
            return s;
        }

        static void BuildLevelUI(LevelScene s)
        {
            GameObject canvas = Root("Canvas");
            canvas.AddComponent<Canvas>();
            Transform ui = canvas.transform;
            // The controller sits on the canvas root, so activating s.Controller.gameObject
            // activates the whole UI.
            s.Controller = canvas.AddComponent<LevelController>();
            s.Controller.PayoffSprite = s.Payoff;
            s.Controller.PhotoSprite = s.Photo;
            // Both effects are templates under the inactive holder. The controller receives their
            // ParticleSystem components.
            s.Controller.ClientClickFX = ClickFx("ClientClickFx");
            s.Controller.DefaultFx = ClickFx("ClickFx");
            EngineDriver.SetField(s.Controller, "LevelTime", 30f);
            EngineDriver.SetField(s.Controller, "NeedGoldenHearts", 1);

            s.InterfacePanel = Add<Panel>("InterfacePanel", ui);
            Transform hud = s.InterfacePanel.transform;

            // Money bar: with the difficulty's offset (NORMAL: -150) the stars are at 50, 110 and 170.
            s.MoneyBar = Add<MoneyBar>("MoneyBar", hud);
            // The bar is 400 by 40. The three star levels below are in the same units as the bar.
            RectTransform bar = (RectTransform)Node("Bar", s.MoneyBar.transform).transform;
            bar.sizeDelta = new Vector2(400, 40);
            var stars = new List<RectTransform>();
            for (int i = 0; i < 3; i++)
            {
                // Three star nodes, passed to the money bar as a list in index order.
                stars.Add((RectTransform)Node("Star" + i, s.MoneyBar.transform).transform);
            }
            Add<Text>("Money", s.MoneyBar.transform);
            EngineDriver.SetField(s.MoneyBar, "Bar", bar);
            EngineDriver.SetField(s.MoneyBar, "Stars", stars);
            EngineDriver.SetField(s.MoneyBar, "StarLevels", new float[] { 200, 260, 320 });

            // Inventory: three slots, each an Image with the icon Image and the count Text in it.
            s.Inventory = Add<Inventory>("Inventory", hud);
            GameObject slots = Node("Slots", s.Inventory.transform);
            // The slot container is handed to the inventory. The slots themselves are not passed
            // as a list.
            s.Inventory.InventoryPanel = slots;
            for (int i = 0; i < 3; i++)
            {
                Button slot = MakeButton("Slot" + i, slots.transform, null);
                slot.gameObject.AddComponent<Image>();
                // `slot` is per iteration, so each click removes the resource from the slot that
                // was clicked.
                slot.onClick.AddListener(() => s.Inventory.RemoveIUResource(slot.gameObject));
                Add<Image>("Icon", slot.transform);
                Add<Text>("Count", slot.transform);
                s.Slots.Add(slot);
            }

            s.Shop = Add<ShopPanel>("ShopPanel", hud);
            GameObject bubble = Node("Bubble", s.Shop.transform);
            Add<Text>("Text", bubble.transform);
            // Both shop children start hidden and are handed to ShopPanel by field name.
            bubble.SetActive(false);
            EngineDriver.SetField(s.Shop, "Bubble", bubble);
            GameObject shopping = Node("ShoppingPanel", s.Shop.transform);
            Add<Text>("Text", shopping.transform);
            // A method group, so it is bound to this shop instance when the button is made.
            s.ShopBuy = MakeButton("Buy", shopping.transform, s.Shop.Buy);
            // Close hides the shopping panel directly, without calling into the shop.
            MakeButton("Close", shopping.transform, () => shopping.SetActive(false));
            shopping.SetActive(false);
            EngineDriver.SetField(s.Shop, "ShoppingPanel", shopping);

            // s.Menu is only created by BuildInGameMenu on the next line. The lambda reads it when
            // clicked.
            s.MenuButton = MakeButton("MenuButton", hud, () => s.Menu.Open());
            BuildInGameMenu(s, ui);

            // The level start dialog: two speakers' panels, Next for the next line.
            s.Dialog = Add<Dialog>("Dialog", ui);
            // The dialog's Parent is the HUD panel, as for the results and the in-game menu.
            EngineDriver.SetField(s.Dialog, "Parent", s.InterfacePanel);
            // Both sides get the same three children, in order pers, Text, Name.
            foreach (string side in new[] { "left_panel", "right_panel" })
            {
                Transform panel = Node(side, s.Dialog.transform).transform;
                Add<Image>("pers", panel);
                Add<Text>("Text", panel);
                Add<Text>("Name", panel);
            }
            s.DialogNext = MakeButton("Next", s.Dialog.transform, () => s.Dialog.Next());

            // Results: the level's name, three stars, and the way back to the map.
            s.Results = Add<MiniGameResult>("MiniGameResult", ui);
            // The results object gets a separate Panel component whose parent is the HUD panel.
            Panel results = s.Results.gameObject.AddComponent<Panel>();
            EngineDriver.SetField(results, "Parent", s.InterfacePanel);
            EngineDriver.SetField(s.Results, "title", Add<Text>("Title", s.Results.transform));
            Transform resultStars = Node("Stars", s.Results.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                Transform star = Node("Star" + i, resultStars).transform;
                // Each silver star starts with a fillAmount of 0. The gold one is a separate,
                // hidden child.
                Add<Image>("SilverStar", star).fillAmount = 0;
                Node("GoldStar", star).SetActive(false);
            }
            // The results screen uses the in-game menu's MoveToScene, with the same argument the
            // menu's own continue button passes.
            s.ResultsContinue = MakeButton("continue_button", s.Results.transform, () => s.Menu.MoveToScene("continue_button"));
            s.Results.gameObject.SetActive(false);

            // Income: copies of this template float up where money was earned.
            IncomeText income = Add<IncomeText>("IncomeText", ui);
            Add<Text>("Amount", income.transform);
            Add<Text>("Reason", income.transform);
            Add<Image>("Heart", income.transform);
            // The template is hidden under the canvas, not under the Templates holder. The
            // controller receives it as IncomeTextPrefab.
            income.gameObject.SetActive(false);
            EngineDriver.SetField(s.Controller, "IncomeTextPrefab", income);

            s.AchievementPopup = AchievementPopup(ui);
        }

        // The in-game menu: continue (to the map), restart through the confirm panel.
        static void BuildInGameMenu(LevelScene s, Transform ui)
        {
            // Its Parent is set to the HUD panel, and it also serves as the Panel parent of the
            // confirm panel below.
            s.Menu = Add<InGameMenu>("InGameMenu", ui);
            EngineDriver.SetField(s.Menu, "Parent", s.InterfacePanel);
            s.MenuContinue = MakeButton("continue_button", s.Menu.transform, () => s.Menu.MoveToScene("continue_button"));
            // Restart does not restart directly. It opens the simple panel through
            // ShowSimplePanel.
            s.MenuRestart = MakeButton("Restart", s.Menu.transform, () => s.Menu.ShowSimplePanel("Restart"));
            MakeButton("CloseButton", s.Menu.transform, () => s.Menu.Close());
            Panel simple = SubPanel("simple_panel", s.Menu.transform, s.Menu);
            Add<Text>("title", simple.transform);
            Add<Text>("Header", Node("PanelSmall", simple.transform).transform);
            // The confirm button gets no handler here.
            s.SimpleYes = MakeButton("yes_button", simple.transform, null);
            MakeButton("no_button", simple.transform, () => simple.Close());
            // The menu starts hidden. The HUD's menu button opens it.
            s.Menu.gameObject.SetActive(false);
        }

        // The guests: their queue, the table they sit at, and the one active client the others are cloned from.
        static void BuildGuests(LevelScene s, Transform world)
        {
            // The one client object the others are cloned from, placed at the entrance, (-8, -4).
            s.ClientTemplate = Add<Client>("Client", world);
            s.ClientTemplate.transform.position = Points[Entrance];
            Person(s.ClientTemplate.transform);

            s.Place = Add<ClientPlace>("Table", world);
            // The table stands at the Table vertex, (3, -2).
            s.Place.transform.position = Points[Table];
            s.Place.gameObject.AddComponent<BoxCollider2D>();
            Transform place = s.Place.transform;
            Add<SpriteRenderer>("Dish", place);
            // The guest animator sits two levels down: Table, then Clients, then Guest.
            Add<Animator>("Guest", Node("Clients", place).transform);
            // Plain Transforms with no RectTransform. Their world positions are set directly:
            // Entrance at (-8, -4) and Seat at (0, -2).
            Transform positions = Node("ClientPositions", place, false).transform;
            Node("Entrance", positions, false).transform.position = Points[Entrance];
            Node("Seat", positions, false).transform.position = Points[Seat];

            // The order: child 0 the bubble; in it the hearts (3 x bg, fill, golden bg, golden fill), then the items.
            Transform order = Add<ClientPlaceOrder>("Order", place).transform;
            s.OrderBubble = Node("Bubble", order);
            Transform hearts = Node("Hearts", s.OrderBubble.transform).transform;
            // Three hearts, each with four Images in the fixed order Bg, Fill, GoldenBg,
            // GoldenFill.
            for (int i = 0; i < 3; i++)
            {
                Transform heart = Node("Heart" + i, hearts).transform;
                foreach (string part in new[] { "Bg", "Fill", "GoldenBg", "GoldenFill" })
                {
                    Add<Image>(part, heart);
                }
            }
            // Two order item images come after the Hearts node inside the bubble.
            for (int i = 0; i < 2; i++)
            {
                s.OrderItems.Add(Add<Image>("Item" + i, s.OrderBubble.transform));
            }

            // A runtime ScriptableObject holding one animator controller. The queue receives it as
            // its only animation set.
            ClientAnimationSet looks = ScriptableObject.CreateInstance<ClientAnimationSet>();
            EngineDriver.SetField(looks, "CharacterAnimationControllers", new List<RuntimeAnimatorController> { Blank<RuntimeAnimatorController>("guest") });

            // The queue is not a UI node and is active under the still-inactive café root.
            s.Queue = Node("ClientQueue", world, false).AddComponent<ClientQueue>();
            EngineDriver.SetField(s.Queue, "isCycle", false);
            EngineDriver.SetField(s.Queue, "isBonus", true);
            // Coffee is the only resource, both on the menu and among the simple resources.
            EngineDriver.SetField(s.Queue, "MenuResourses", new[] { s.Coffee });
            EngineDriver.SetField(s.Queue, "SimpleResourses", new List<Sprite> { s.Coffee });
            EngineDriver.SetField(s.Queue, "StartTime", 2f);
            EngineDriver.SetField(s.Queue, "DeltaTime", 10f);
            // One Simple1 order and one table. Per its field names, the queue starts at 2 s with
            // 10 s steps and isCycle false.
            EngineDriver.SetField(s.Queue, "Queue", new List<OrderType> { OrderType.Simple1 });
            EngineDriver.SetField(s.Queue, "ClientPlases", new List<ClientPlace> { s.Place });
            EngineDriver.SetField(s.Queue, "AnimationSets", new List<ClientAnimationSet> { looks });
            EngineDriver.SetField(s.Place, "ThinkTime", 2f);
            EngineDriver.SetField(s.Place, "FoodTime", 3f);
        }

        // The waiter (at home, with the setting's hat), the coffee machine (made at once by the hero's click,
        // into the inventory) and a shop offer with the picture it upgrades.
        static void BuildStaff(LevelScene s, Transform world)
        {
            // The waiter starts at the Home vertex, (6, -4), the one marked isHome_WAITER.
            s.Waiter = Add<Worker>("Waiter", world);
            s.Waiter.workerType = WorkerType.WAITER;
            s.Waiter.transform.position = Points[Home];
            Person(s.Waiter.transform);
            // The hat node is added after Person, so "image" is the waiter's first child.
            Add<HatsSetter>("Hat", s.Waiter.transform);

            s.Machine = Add<Interactable.InteractableObject>("CoffeeMachine", world);
            s.Machine.Name = "CoffeeMachine";
            // The machine stands on the leaf vertex, (6, 1).
            s.Machine.transform.position = Points[MachineLeaf];
            s.Machine.gameObject.AddComponent<BoxCollider2D>();
            Add<SpriteRenderer>("main_image", s.Machine.transform);
            var work = s.Machine.gameObject.AddComponent<Interactable.WorkerController>();
            // The machine's WorkerController is set to the hero worker type, not the waiter type.
            EngineDriver.SetField(work, "workerType", WorkerType.HERO);
            EngineDriver.SetField(work, "PreWorkTime", 1f);
            EngineDriver.SetField(work, "WorkTime", 0.5f);
            var output = s.Machine.gameObject.AddComponent<Interactable.Output>();
            // The output resource is the same Coffee sprite the queue's orders use.
            EngineDriver.SetField(output, "Resourse", s.Coffee);

            s.Upgradable = Add<SpriteRenderer>("Flowers", world).gameObject.AddComponent<UpgradableImage>();
            s.Upgradable.GetComponent<SpriteRenderer>().sprite = Blank<Sprite>("flowers");
            // The image and the offer further down carry the same UpgradeName string.
            EngineDriver.SetField(s.Upgradable, "UpgradeName", "Upgrade_Flowers");
            EngineDriver.SetField(s.Upgradable, "UpgradedSprite", Blank<Sprite>("flowers_upgraded"));
            s.Upgrade = Add<SpriteRenderer>("FlowersOffer", world).gameObject.AddComponent<ImageUpgrade>();
            s.Upgrade.UpgradeName = "Upgrade_Flowers";
            // The offer's price is 50. A separate Price child holds a SpriteRenderer.
            s.Upgrade.Price = 50;
            Add<SpriteRenderer>("Price", s.Upgrade.transform);
        }

        // A walking person: the picture ("image") with its animator.
        static void Person(Transform person)
        {
            // A non-UI child named "image".
            Node("image", person, false).AddComponent<SpriteRenderer>();
            // Find returns the first child named "image". That is the one just made, as long as
            // the person had no earlier child with that name.
            person.Find("image").gameObject.AddComponent<Animator>();
        }

        // A click effect template: particles and the click's sound.
        static ParticleSystem ClickFx(string name)
        {
            // A non-UI node under the inactive Templates holder, so neither the particles nor the
            // player start on their own.
            GameObject fx = Node(name, Templates(), false);
            ClipPlayer player = fx.AddComponent<ClipPlayer>();
            // A named AudioClip object is stored in the player's Clip field.
            EngineDriver.SetField(player, "Clip", new AudioClip { name = "click", length = 0.2f });
            EngineDriver.SetField(player, "IsPlayOnEnabled", false);
            // The ParticleSystem is added last and returned, and it is what the controller's FX
            // fields store.
            return fx.AddComponent<ParticleSystem>();
        }

        // ---- cartoon_1: the story before the café opens, in two cartoons over one text ----

        public class CartoonsScene
        {
            public Text Text;
            public CartoonScene First, Second;
        }

        public static CartoonsScene BuildCartoons()
        {
            var s = new CartoonsScene();
            GameObject root = Root("Cartoons");
            // One Text shared by both cartoons.
            s.Text = Add<Text>("Text", root.transform);
            // The first cartoon has two texts and the second has one, so the images total three.
            s.First = Cartoon("Cartoon1", root.transform, "Cartoon_1_1", "Cartoon_1_2");
            s.Second = Cartoon("Cartoon2", root.transform, "Cartoon_1_3");
            // The first cartoon's NextCartoon is the second cartoon.
            s.First.NextCartoon = s.Second;
            // The second cartoon starts hidden, so only the first wakes when the root is
            // activated.
            s.Second.gameObject.SetActive(false);
            root.SetActive(true);
            return s;
        }

        // A cartoon: one picture per text.
        static CartoonScene Cartoon(string name, Transform parent, params string[] texts)
        {
            CartoonScene cartoon = Add<CartoonScene>(name, parent);
            // The texts are copied into a new list, so the params array is not kept.
            cartoon.Texts = new List<string>(texts);
            foreach (string text in texts)
            {
                // Each image is named after its text and added in the same order as Texts.
                Add<Image>(text, cartoon.transform);
            }
            return cartoon;
        }

        // ---- building blocks ----

        // A new entry of the object's EventTrigger for the pointer's enter or exit: the callback to wire.
        static EventTrigger.TriggerEvent OnPointer(GameObject go, EventTriggerType type)
        {
            // The trigger is shared: a second call for the same object adds another entry rather
            // than another component.
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            // This uses Unity's object truthiness, which is false for a missing component.
            if (!trigger)
            {
                trigger = go.AddComponent<EventTrigger>();
            }
            var entry = new EventTrigger.Entry { eventID = type };
            trigger.triggers.Add(entry);
            // A new callback with no listeners. The caller adds them with AddListener or as
            // persistent listeners.
            return entry.callback;
        }

        // A scene root, inactive until its content is finished.
        public static GameObject Root(string name)
        {
            // Node's ui parameter defaults to true, so even world roots such as Waypoints and Cafe
            // get a RectTransform.
            GameObject go = Node(name, null);
            // The root is parentless, so deactivating it gates everything later placed under it.
            go.SetActive(false);
            return go;
        }

        public static GameObject Node(string name, Transform parent, bool ui = true)
        {
            // The RectTransform has to be given at construction. With ui false, the object keeps
            // the plain Transform every GameObject gets.
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
            {
                // With worldPositionStays false, the child keeps its local zero position under the
                // parent instead of staying at the world origin.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            // Always a UI node, whatever T is. The new component goes on the new child, not on the
            // parent.
            return Node(name, parent).AddComponent<T>();
        }

        public static Button MakeButton(string name, Transform parent, UnityAction click)
        {
            Button button = Add<Button>(name, parent);
            // A null click leaves the button with no listener, so the caller can wire it later or
            // leave it unwired.
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
            return button;
        }

        // A closed child panel of parent.
        public static Panel SubPanel(string name, Transform at, Panel parent)
        {
            Panel panel = Add<Panel>(name, at);
            // The parent relation is written into Panel's serialized Parent field by name.
            EngineDriver.SetField(panel, "Parent", parent);
            // The panel starts inactive, so it wakes only when opened, once its ancestors are
            // active.
            panel.gameObject.SetActive(false);
            return panel;
        }

        // Prefabs live under an inactive holder of the scene: their clones are active, the originals never wake.
        static Transform templates;

        public static Transform Templates()
        {
            // The holder is created lazily. Because Transform uses Unity's null check, a holder
            // destroyed with an earlier scene also reads as null here and is rebuilt.
            if (templates == null)
            {
                templates = Node("Prefabs", null).transform;
                // Deactivated once. Everything parented under it stays inactive in the hierarchy.
                templates.gameObject.SetActive(false);
            }
            return templates;
        }

        public static T Blank<T>(string name) where T : Object, new()
        {
            // A bare named instance of T, made through its parameterless constructor.
            return new T { name = name };
        }
    }
}
