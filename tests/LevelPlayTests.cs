using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static example.GameScenes;
using static UnityEngine.EngineDriver;

namespace Tests
{
    // Serving, producing and crafting in example/Game's level_1 (a table, a waiter, a coffee machine, three inventory slots),
    // plus the objects a test adds, built as a scene holds them.
    public class LevelPlayTests : GameTest
    {
        LevelScene level;

        // Boots, loads level_1 (the boot objects stay), adds the test's objects under an inactive root
        // switched on when finished, and runs the level's start.
        void StartLevel(Action<Transform> build = null)
        {
            // The level scene is loaded into the boot objects, and the test's objects are built
            // under "Extra" while it is inactive. Their fields are therefore set before they wake,
            // as a scene's loading sets them, and Run(0.2f) then runs the level's start.
            Boot();
            LoadFirstScene(Level1);
            level = Level;
            GameObject extra = Root("Extra");
            build?.Invoke(extra.transform);
            extra.SetActive(true);
            Run(0.2f);
        }

        // A clickable object built as the level's coffee machine: its worker and its output (into the inventory,
        // or flying into the first of 'into' that takes it). The hero's by the entrance, others by the machine's stand.
        static T Producer<T>(string name, Transform parent, float y, string res, WorkerType worker = WorkerType.HERO, params UseCounter[] into) where T : Output
        {
            InteractableObject obj = Add<InteractableObject>(name, parent);
            obj.Name = name;
            // The HERO's producer stands at x -8 and every other worker's at 6.5.
            obj.transform.position = new Vector2(worker == WorkerType.HERO ? -8 : 6.5f, y);
            With<BoxCollider2D>(obj);
            Add<SpriteRenderer>("main_image", obj.transform);
            With<WorkerController>(obj, "workerType", worker);
            // Without 'into', DependedObjects holds one null entry, which sends the output to the
            // inventory. A null res leaves Resourse unset.
            return With<T>(obj, "Resourse", res == null ? null : Blank<Sprite>(res), "DependedObjects", into.Length > 0 ? into : new UseCounter[1]);
        }

        // A component added to that object with its serialized fields (name, value, ...) set, as a scene's loading does.
        static T With<T>(Component on, params object[] fields) where T : Component
        {
            T component = on.gameObject.AddComponent<T>();
            // The fields come as name/value pairs; an odd count makes fields[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2)
            {
                SetField(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        // The level's queue replaced by one of that kind with the same settings.
        void SwapQueue<T>(params OrderType[] orders) where T : ClientQueue
        {
            // The old queue is switched off so it brings no guests. The new one copies its
            // settings, and Queue is set to the given orders rather than copied.
            level.Queue.gameObject.SetActive(false);
            T queue = Node(typeof(T).Name, level.Queue.transform.parent, false).AddComponent<T>();
            foreach (string f in new[] { "isBonus", "MenuResourses", "SimpleResourses", "StartTime", "ClientPlases", "AnimationSets" })
            {
                SetField(queue, f, GetField<object>(level.Queue, f));
            }
            SetField(queue, "Queue", orders.ToList());
        }

        // The frames run on another thread until done or for at most that long: false also when a frame never ends.
        static bool RunsUntil(Func<bool> done, float maxSeconds)
        {
            Task<bool> run = Task.Run(() => RunUntil(done, maxSeconds));
            // Wait gives up after ten seconds of real time, so a frame that never returns fails
            // the check instead of hanging the test. Because of &&, Result is read only after the
            // task has finished.
            return run.Wait(10000) && run.Result;
        }

        /// <summary>
        /// This is the type name of the table's current state, for example "Free" or one starting
        /// with "ShowOrder".
        /// </summary>
        string State => GetField<object>(level.Place, "CurrentState").GetType().Name;
        int Money => GetField<int>(level.MoneyBar, "MoneyCount");
        int Hearts => GetField<int>(level.Controller, "BonusCount");
        bool Wants(Sprite item) => level.OrderBubble.activeInHierarchy && level.OrderItems[0].sprite == item;
        static Image Icon(Button slot) => slot.transform.Find("Icon").GetComponent<Image>();
        /// <summary>
        /// Held joins the icon names of the active slots, sorted ordinally and separated by spaces,
        /// and is "" when no slot is active. Ordinal order puts "12_latte" before "1_cup" because
        /// '2' sorts before '_'.
        /// </summary>
        string Held => string.Join(" ", level.Slots.Where(s => s.gameObject.activeSelf).Select(s => Icon(s).sprite.name).OrderBy(n => n, StringComparer.Ordinal));

        // Coffee from the machine into the inventory, a click on the table: the waiter hands it over.
        void Serve()
        {
            Assert.True(RunUntil(() => Wants(level.Coffee), 30));
            Click(level.Machine.gameObject);
            Assert.True(RunUntil(() => Held == "coffee", 2));
            Click(level.Place.gameObject);
            Assert.True(RunUntil(() => !State.StartsWith("ShowOrder"), 10));
            Assert.False(level.OrderBubble.activeSelf);
        }

        // Serving clients
        [Fact]
        public void AGuestIsServedAndPays()
        {
            StartLevel();
            Assert.True(RunUntil(() => Wants(level.Coffee), 20));
            Assert.True(level.Place.transform.Find("Clients/Guest").gameObject.activeSelf);
            // AngryTime is the guest's patience, which the hearts show; it must fall while the
            // guest waits.
            float hearts = level.Place.AngryTime;
            Run(1);
            Assert.True(level.Place.AngryTime < hearts);

            Serve();
            // The waiter ends at (3, -4), the table's serving spot.
            Assert.Equal(new Vector2(3, -4), (Vector2)level.Waiter.transform.position);
            Assert.Equal("", Held);
            Assert.Equal(10 + 5, Money);   // Fast, FullOrder
            Assert.True(RunUntil(() => Wants(level.Payoff), 10));
            Click(level.Place.gameObject);
            Assert.True(RunUntil(() => State == "Free", 10));
            Assert.Equal(15 + 30 + 10 + 10, Money);   // Order with the bonuses of two hearts left
            Assert.Equal(1, Hearts);
            Assert.Equal(0, level.Controller.InGameClientCount);
        }

        // A guest left waiting until the hearts run out leaves unpaid
        [Fact]
        public void AGuestLeftWaitingLeavesUnpaid()
        {
            StartLevel();
            Assert.True(RunUntil(() => Wants(level.Coffee), 20));
            Assert.True(RunUntil(() => State == "Free", 110, 0.5f));
            // The ClientTemplate is a Client in the scene too, so it is left out. Single also
            // fails if a second guest has come.
            Client guest = UnityEngine.Object.FindObjectsOfType<Client>().Single(c => c != level.ClientTemplate);
            Assert.True(RunUntil(() => guest.IsFree, 10));
            // The guest leaves by the entrance at (-8, -4).
            Assert.Equal(new Vector2(-8, -4), (Vector2)guest.transform.position);
            Assert.Equal(0, Money);
            Assert.Equal(0, level.Controller.InGameClientCount);
        }

        // A queue without guest looks, or with a look set without animators, asks for its guest
        // and its frames go on
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AGuestWithoutLooksStopsNoFrame(bool isSetWithoutAnimators)
        {
            // AnimationSets is changed in build, so it is in place before Run(0.2f) runs the
            // level's start.
            StartLevel(extra => SetField(level.Queue, "AnimationSets", isSetWithoutAnimators
                ? new List<ClientAnimationSet> { new ClientAnimationSet() } : new List<ClientAnimationSet>()));
            // RunsUntil is used because a frame that never returns must fail the check rather than
            // block the test.
            Assert.True(RunsUntil(() => level.Controller.AllClientCount == 1, 5));
        }

        // OneClientQueue: one guest stays for all the queue's orders, each paid when served
        [Fact]
        public void OneGuestOrdersTwiceAndPaysEachWithoutAClick()
        {
            StartLevel(extra => SwapQueue<OneClientQueue>(OrderType.Simple1, OrderType.Simple1));
            Serve();
            // One paid order without a click: 10 + 5 when served, then 30 + 10 + 10, as in
            // AGuestIsServedAndPays.
            Assert.Equal(65, Money);
            Serve();
            Assert.True(RunUntil(() => State == "Free", 10));
            Assert.Equal(65 + 65 + 5, Money);   // a second delivery in a row: PayoffStack
            Assert.Equal(1, level.Controller.AllClientCount);
        }

        // PhotoClientQueue: after eating the guest wants a photo: the BROTHER takes it, a golden heart
        [Fact]
        public void APhotoGuestIsPhotographedByTheBrother()
        {
            Worker brother = null;
            StartLevel(extra =>
            {
                SwapQueue<PhotoClientQueue>(OrderType.Simple1);
                brother = Add<Worker>("Brother", extra);
                brother.workerType = WorkerType.BROTHER;
                brother.transform.position = new Vector2(6, -4);
                Add<SpriteRenderer>("image", brother.transform).gameObject.AddComponent<Animator>();
            });
            Serve();
            Assert.True(RunUntil(() => Wants(level.Photo), 10));
            Click(level.Place.gameObject);
            Assert.True(RunUntil(() => Hearts == 1, 10));
            // The brother walks to the waiter's serving spot at the table.
            Assert.Equal(new Vector2(3, -4), (Vector2)brother.transform.position);
            Assert.True(RunUntil(() => Wants(level.Payoff), 10));
            Click(level.Place.gameObject);
            Assert.True(RunUntil(() => State == "Free", 10));
            // The money is that of one paid order, and the only heart comes from the photo.
            Assert.Equal(65, Money);
            Assert.Equal(1, Hearts);   // none for the payment
        }

        // DeliveryBoxQueue: a box orders; no guest, its hearts do not drain, no money, a golden heart
        [Fact]
        public void ADeliveryBoxWaitsWithoutAGuest()
        {
            StartLevel(extra => SwapQueue<DeliveryBoxQueue>(OrderType.Simple1));
            Assert.True(RunUntil(() => Wants(level.Coffee), 10));
            Run(15);
            // After 15 seconds of waiting, AngryTime is still at its full 100.
            Assert.Equal(100, level.Place.AngryTime);
            Serve();
            Assert.Equal(1, Hearts);
            Assert.Equal(0, Money);
            Assert.Equal(0, level.Controller.AllClientCount);
        }

        // Producing: the waiter's beans fly into the machine (idle till filled), the hero's click on it
        // makes coffee into the inventory, a flower's click gives a golden heart
        [Fact]
        public void ClicksProduceIntoTheInventoryOrTheDependentObject()
        {
            UseCounter machine = null;
            Output grinder = null, flower = null;
            StartLevel(extra =>
            {
                machine = With<UseCounter>(level.Machine);
                // The grinder's worker is the WAITER, so it stands at 6.5, and its beans go into
                // the machine's counter instead of the inventory.
                grinder = Producer<Output>("Grinder", extra, 1, "beans", WorkerType.WAITER, machine);
                flower = Producer<HeartOutput>("Flower", extra, -3, null);
                SetField(flower, "HeartText", "FromClient");
            });
            Click(level.Machine.gameObject);   // empty: its click is off
            Click(grinder.gameObject);
            Assert.True(RunUntil(() => machine.UseCount == 1, 10));
            Assert.Equal(new Vector2(6, -1), (Vector2)level.Waiter.transform.position);
            Assert.Equal("", Held);
            Click(level.Machine.gameObject);
            Assert.True(RunUntil(() => Held == "coffee", 2));
            // Making coffee uses up the one use the beans gave.
            Assert.Equal(0, machine.UseCount);
            Click(flower.gameObject);
            // The heart is counted at the click itself, with no frames run.
            Assert.Equal(1, Hearts);
        }

        // A timer warms up, holds steady (only then a click works) and, left alone, burns: the use
        // goes to the overflow object (its lid shows it); the regenerator refills the emptied stove
        [Fact]
        public void ATimerLeftAloneBurnsToItsOverflow()
        {
            UseCounter stove = null, bin = null;
            ProcessTimer timer = null;
            var lid = new AnimationClip();
            StartLevel(extra =>
            {
                bin = Add<UseCounter>("Bin", extra);
                With<InteractableObject>(bin);
                With<BoxCollider2D>(bin);
                With<UseCounterAnimator>(Node("Lid", bin.transform).transform, "AnimationClip", lid);

                Output output = Producer<Output>("Stove", extra, -3, "pancake");
                stove = With<UseCounter>(output);
                // Each phase lasts one second: warming up, then steady, then the burn into the
                // bin. The regenerator refills two uses every second.
                timer = With<ProcessTimer>(output, "WarmingUpTime", 1f, "SteadiTime", 1f, "CoolDownTime", 1f, "OverflowObject", bin);
                With<UseRegenerator>(output, "DeltaTime", 1f, "count", 2);
                Transform bar = Add<RotationTimeBar>("TimeBar", output.transform).transform;
                Array.ForEach(new[] { "FirstLine", "SecondLine", "Otline" }, part => Add<Image>(part, bar));
                Node("Arrow", Node("RotationPoint", bar).transform);
            });
            GameObject bar = stove.transform.Find("TimeBar").gameObject;
            Assert.True(RunUntil(() => timer.State == ProcessTimerState.WARMING_UP, 2));
            // A click while warming up gives nothing.
            Click(stove.gameObject);
            Assert.Equal("", Held);
            Assert.True(RunUntil(() => timer.State == ProcessTimerState.STEADY, 2));
            // A click while steady takes the pancake and sends the timer back to IDLE.
            Click(stove.gameObject);
            Assert.Equal("pancake", Held);
            Assert.Equal(ProcessTimerState.IDLE, timer.State);

            // Left alone after the refill, the stove warms up and burns within five seconds: its
            // use goes to the bin, whose lid animation is sampled at 1 for that one use.
            Assert.True(RunUntil(() => timer.State == ProcessTimerState.COOL_DOWN, 5));
            Assert.Equal(0, stove.UseCount);
            Assert.Equal(1, bin.UseCount);
            Assert.Equal(1, lid.sampledTime);
            Assert.False(bar.activeSelf);
        }

        // Flag crafting: the counts the ingredients bring add up to a craft's sprite; a craft
        // needing an ingredient nobody makes does not exist; the board gives the finished craft
        [Fact]
        public void FlagCraftingMapsCountsToCraftSprites()
        {
            Sprite onBoard = Blank<Sprite>("1_board"), sandwich = Blank<Sprite>("12_sandwich"), hamSandwich = Blank<Sprite>("13_hamsandwich");
            FlagUseCounter board = null;
            Output bread = null, cheese = null;
            StartLevel(extra =>
            {
                Output output = Producer<Output>("Board", extra, -3, null);
                board = With<FlagUseCounter>(output, "CraftSprites", new[] { onBoard }, "EndCraftSprites", new[] { sandwich, hamSandwich },
                    "AnimatedSpriteRenderer", output.GetComponentInChildren<SpriteRenderer>(true));
                bread = Producer<Output>("Bread", extra, -2, "1_bread", WorkerType.HERO, board);
                cheese = Producer<Output>("Cheese", extra, -1, "2_cheese", WorkerType.HERO, board);
                SetField(bread, "Count", 4);     // the masks of '1' and '2' for crafts named with digits 1..3
                SetField(cheese, "Count", 16);
                SetField(board, "Resourses", new[] { GetField<Sprite>(bread, "Resourse"), GetField<Sprite>(cheese, "Resourse"), Blank<Sprite>("3_ham") });
            });
            SpriteRenderer image = board.GetComponentInChildren<SpriteRenderer>();
            Click(bread.gameObject);
            Assert.True(RunUntil(() => board.UseCount == 4, 2));
            Assert.Same(onBoard, image.sprite);
            // Bread already on the board is not taken again, so the count stays at 4.
            Click(bread.gameObject);
            Run(1);
            Assert.Equal(4, board.UseCount);
            Click(cheese.gameObject);
            // 4 from the bread plus 16 from the cheese is 20, the count that shows "12_sandwich".
            Assert.True(RunUntil(() => board.UseCount == 20, 2));
            Assert.Same(sandwich, image.sprite);
            Click(board.gameObject);
            Assert.Equal("12_sandwich", Held);
            Assert.Equal(0, board.UseCount);
            // "13_hamsandwich" needs "3_ham", and no producer here makes it.
            Assert.True(level.Controller.IsExistResourse(sandwich));
            Assert.False(level.Controller.IsExistResourse(hamSandwich));
        }

        // Isotopes: while one fryer holds potatoes the other refuses them and cannot be clicked
        [Fact]
        public void IsotopesLockEachOther()
        {
            UseCounter a = null, b = null;
            Output potatoes = null;
            StartLevel(extra =>
            {
                Transform fryers = Node("Fryers", extra).transform;
                With<IsotopControler>(fryers);
                a = With<UseCounter>(Producer<Output>("FryerA", fryers, -3, "fries"));
                b = With<UseCounter>(Producer<Output>("FryerB", fryers, -2, "fries"));
                // The potatoes fly into the first of a and b that takes them.
                potatoes = Producer<Output>("Potatoes", extra, -1, null, WorkerType.HERO, a, b);
            });
            Click(potatoes.gameObject);
            Assert.True(RunUntil(() => a.UseCount == 1, 2));
            // While a holds potatoes, b's MaxUseCount is negative and its collider is off, so it
            // takes nothing and cannot be clicked.
            Assert.True(b.MaxUseCount < 0);
            Assert.False(b.GetComponent<Collider2D>().enabled);
            Click(potatoes.gameObject);
            Run(1);
            Assert.Equal(0, b.UseCount);
            Click(a.gameObject);
            Assert.Equal("fries", Held);
            // Emptying a restores b's limit of 1 and its collider.
            Assert.Equal(1, b.MaxUseCount);
            Assert.True(b.GetComponent<Collider2D>().enabled);
        }

        // A regenerator with visiting clients: a client walks to its spot and stays while the use
        // count refills; used, the client leaves and the next one (the next look) comes for the next refill
        [Fact]
        public void ClientsVisitARegeneratorInTurn()
        {
            var looks = new[] { Blank<RuntimeAnimatorController>("first"), Blank<RuntimeAnimatorController>("second") };
            UseCounter piano = null;
            StartLevel(extra =>
            {
                // With the level queue off, the only clients are the piano's visitors.
                level.Queue.gameObject.SetActive(false);
                Output output = Producer<Output>("Piano", extra, 1, "song");
                piano = With<UseCounter>(output);
                With<ManyPeopleUseRegenerator>(output, "IsMove", false, "DeltaTime", 1f, "count", 1,
                    "ClientAnimator", looks[0], "clientsAnimators", new List<RuntimeAnimatorController> { looks[1] });
                Transform spots = Node("ClientPositions", output.transform, false).transform;
                Node("Entrance", spots, false).transform.position = new Vector2(-8, -4);
                Node("Spot", spots, false).transform.position = new Vector2(6, -1);
                Add<Animator>("Client", output.transform);
            });
            Animator visitor = piano.transform.Find("Client").GetComponent<Animator>();
            Assert.True(RunUntil(() => piano.UseCount == 1, 20));
            Assert.Same(looks[0], visitor.runtimeAnimatorController);
            Client first = UnityEngine.Object.FindObjectsOfType<Client>().Single(c => !c.IsFree);
            Assert.Equal(new Vector2(6, -1), (Vector2)first.transform.position);

            Click(piano.gameObject);
            Assert.Equal("song", Held);
            Assert.True(RunUntil(() => piano.UseCount == 1, 20));
            Assert.Same(looks[1], visitor.runtimeAnimatorController);
            // The one Animator is reused for each visitor and gets no second SitClient.
            Assert.Single(visitor.GetComponents<SitClient>());
            Assert.NotEqual(new Vector2(6, -1), (Vector2)first.transform.position);
        }

        // Inventory crafting: items take free slots; coffee needs a held cup and turns it into a latte;
        // a full inventory refuses; a removable item is dropped by its slot's click. And AddResource's
        // counts: 0 asks without taking, -1 gives an item back
        [Fact]
        public void TheInventoryCraftsRefusesWhenFullAndDropsAClickedItem()
        {
            Output cups = null, cakes = null;
            StartLevel(extra =>
            {
                // The removable inventory lets a slot's click drop its item, as tested further
                // down.
                SetField(level.Controller, "IsRemovableInventory", true);
                cups = Producer<Output>("Cups", extra, -3, "cup");
                cakes = Producer<Output>("Cakes", extra, -2, "cake");
                With<CraftHolder>(extra, "StartResourses", new[] { GetField<Sprite>(cups, "Resourse") }, "CommonResourses", new[] { level.Coffee },
                    "AllCraftSprites", new[] { Blank<Sprite>("1_cup"), Blank<Sprite>("12_latte") });
            });
            Click(level.Machine.gameObject);   // no cup held: the coffee has no place
            // Without a cup the coffee is never taken, even after 1.5 seconds.
            Run(1.5f);
            Assert.Equal("", Held);
            Click(cakes.gameObject);
            Click(cups.gameObject);
            Assert.Equal("1_cup cake", Held);
            Click(level.Machine.gameObject);
            // Coffee with a held cup becomes "12_latte" in place of the cup.
            Assert.True(RunUntil(() => Held == "12_latte cake", 2));
            Click(cups.gameObject);
            Click(cakes.gameObject);
            Assert.Equal("12_latte 1_cup cake", Held);

            Sprite cake = GetField<Sprite>(cakes, "Resourse");
            Click(level.Slots.Single(s => Icon(s).sprite == cake).gameObject);
            Assert.Equal("12_latte 1_cup", Held);
            // A count of 0 returns true because the cake could be taken, but it does not take it.
            Assert.True(level.Controller.AddResource(cake, 0));
            Assert.Equal("12_latte 1_cup", Held);
            Click(cakes.gameObject);
            Assert.Equal("12_latte 1_cup cake", Held);
            // A count of -1 takes the cake back, which works only once: the second call finds none
            // and returns false.
            Assert.True(level.Controller.AddResource(cake, -1));
            Assert.False(level.Controller.AddResource(cake, -1));
            Assert.Equal("12_latte 1_cup", Held);
        }

        // Rule: CWaypoints.GetPath takes the shortest way (not the fewest points) where no edge goes straight;
        // an unreachable point gives no way. People walk it, also after wandering: a portal point moves them
        // straight on to the next point, and they walk on from there
        [Fact]
        public void APathGoesTheShortestWayAroundADetourAndPeopleWalkIt()
        {
            GameObject ways = Root("Waypoints");
            Graph graph = ways.AddComponent<Graph>();
            // a (0,0) to b (10,0): by c (3,1) and d (7,1), or by the far e (5,8); f stands alone; c is a portal
            float[] xy = { 0, 0, 10, 0, 3, 1, 7, 1, 5, 8, 50, 50 };
            // The edges come in index pairs: a-c, c-d, d-b, a-e, e-b. f (index 5) has none.
            int[] edges = { 0, 2, 2, 3, 3, 1, 0, 4, 4, 1 };
            for (int i = 0; i < xy.Length; i += 2)
            {
                // i == 4 is the pair for point 2, c, which becomes the portal.
                graph.points.Add(new GraphVertice { point = new Vector2(xy[i], xy[i + 1]), property = i == 4 ? "isPortal" : "" });
            }
            for (int i = 0; i < edges.Length; i += 2)
            {
                graph.edges.Add(new Edge { first = edges[i], second = edges[i + 1] });
            }
            CWaypoints waypoints = ways.AddComponent<CWaypoints>();
            // The root is activated only after the points and edges are in place, so CWaypoints
            // starts with the whole graph.
            ways.SetActive(true);

            Point a = waypoints.GetNearPoint(Vector3.zero);
            List<Point> path = waypoints.GetPath(a, waypoints.GetNearPoint(new Vector3(10, 0)));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(3, 1), new Vector2(7, 1), new Vector2(10, 0) }, path.Select(p => (Vector2)p.position));
            Assert.Empty(waypoints.GetPath(a, waypoints.GetNearPoint(new Vector3(50, 50))));

            Walker walker = Root("Walker").AddComponent<Walker>();
            Node("image", walker.transform);
            walker.gameObject.SetActive(true);
            // One frame lets the walker start before Wander is called.
            Frame();
            walker.Wander();
            walker.MoveTo(path[3]);
            float x = 0;
            Assert.True(RunsUntil(() => (x = walker.transform.position.x) >= 7, 5));
            // x is caught in the first frame it reaches 7; being under 10 then shows the walker
            // did not arrive at b in a single step.
            Assert.True(x < 10);
            Assert.True(RunsUntil(() => walker.isArrived, 5));
            Assert.Equal(new Vector2(10, 0), (Vector2)walker.transform.position);
            // The call must simply return when the walker already stands at that point.
            walker.MoveTo(path[3], new Vector2(1, 1), Vector3.zero);   // already there: no way to walk
        }

        /// <summary>
        /// Walker exists so the test can reach People's RandomMove.
        /// </summary>
        class Walker : People
        {
            public void Wander()
            {
                RandomMove();
            }
        }
    }
}
