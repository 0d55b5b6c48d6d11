using System;
using System.Collections.Generic;
using System.Linq;
using example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The level's end, dialog, tutorial, shop and hats in example/Game's level, played as a player would.
    public class LevelEndTests : GameTest
    {
        // Boots with a new player (setUp may give it a past) and loads example/Game's level as level `number`:
        // its objects start in this frame, the LevelController starts the level in the next.
        private GameScenes.LevelScene LoadLevel(int number, Action setUp = null)
        {
            Boot();
            ProfileManager.createProfile("Tester");
            // The profile exists before setUp runs, so setUp's properties land in "Tester"; both
            // happen before the level number is set and the scene loads, so the level starts with
            // that past.
            setUp?.Invoke();
            GameController.CurrentLevelNumber = number;
            return LoadLevelScene();
        }

        // The guest's order bubble shows that item.
        private static bool Wants(GameScenes.LevelScene level, Sprite item)
        {
            return level.OrderBubble.activeInHierarchy && level.OrderItems[0].gameObject.activeSelf && level.OrderItems[0].sprite == item;
        }

        private static Text[] Texts(Component c)
        {
            return c.GetComponentsInChildren<Text>();
        }

        // The level's property as saved in the player's profile (for its difficulty, as ProfileManager keeps it).
        private static int Saved(string key)
        {
            // The key is joined with the profile's difficulty, so "UpgradeMoney" is read under
            // that difficulty's name and not the bare key.
            CUserProfile saved = SavedProfile("Tester");
            return saved.GetProperty(key + saved.Difficulty);
        }

        // Level end and results
        [Fact]
        public void LevelEndsWhenTheLastGuestHasPaidAndShowsTheResults()
        {
            GameScenes.LevelScene level = LoadLevel(1, () =>
            {
                ProfileManager.SetProperty("UpgradeMoney", 20);
                ProfileManager.SetProperty("guests", 4);
            });
            EngineDriver.SetField(level.Controller, "LevelTime", 3f);   // over before the guest orders
            SkipDialog(level);
            EngineDriver.Click(level.Machine.gameObject);
            Assert.True(EngineDriver.RunUntil(() => Wants(level, level.Coffee), 20));
            Assert.True(level.Controller.IsEndLevel);
            Assert.False(level.Results.gameObject.activeSelf);   // the seated guest is still served

            EngineDriver.Click(level.Place.gameObject);
            Assert.True(EngineDriver.RunUntil(() => Wants(level, level.Payoff), 20));
            EngineDriver.Click(level.Place.gameObject);
            // The payment floats up from the table: order 30 + 10 + 10 for the hearts left.
            IncomeText income = null;
            // Several IncomeText objects can float at once; the "Order" label in the second Text
            // picks the payment out of them, and FindObjectsOfType is rerun each frame until it
            // appears.
            Assert.True(EngineDriver.RunUntil(() => (income = UnityEngine.Object.FindObjectsOfType<IncomeText>()
                .FirstOrDefault(t => Texts(t)[1].text == "Order")) != null, 5));
            Assert.Equal("+50", Texts(income)[0].text);
            Vector3 from = income.transform.position;
            // The text starts one unit above the table, compared to three decimal places.
            Assert.Equal(level.Place.transform.position.y + 1, from.y, 3);
            EngineDriver.Run(0.8f);
            Assert.True(income.transform.position.y > from.y);

            // 65 with the bonuses; stars at 50, 110, 170 (NORMAL); the golden heart fills the fourth.
            Assert.True(EngineDriver.RunUntil(() => level.Results.gameObject.activeSelf, 10));
            Assert.Equal("Level 1", EngineDriver.GetField<Text>(level.Results, "title").text);
            Transform stars = level.Results.transform.Find("Stars");
            Image[] silver = Enumerable.Range(0, 3).Select(i => stars.GetChild(i).Find("SilverStar").GetComponent<Image>()).ToArray();
            // the stars start empty and fill in turn: the first is filling, the others wait
            Assert.True(silver[0].fillAmount < 1 && silver[1].fillAmount == 0 && silver[2].fillAmount == 0);
            // After four seconds the second star stands at 0.25 because 65 lies a quarter of the
            // way from 50 to 110: (65 - 50) / (110 - 50) = 0.25.
            EngineDriver.Run(4);
            Assert.Equal(new[] { 1f, 0.25f, 0f }, silver.Select(star => star.fillAmount));
            Assert.True(stars.GetChild(0).Find("GoldStar").gameObject.activeSelf);

            // Stars are saved as percentages: 1 becomes 100, 0.25 becomes 25, and the fourth,
            // filled by the golden heart, becomes 100.
            Assert.Equal(new[] { 100, 25, 0, 100 }, Enumerable.Range(0, 4).Select(i => Saved("Star_" + i + "_Lvl_1")));
            // 20 before the level plus 65 earned is 85.
            Assert.Equal(85, Saved("UpgradeMoney"));
            // One guest served raises the saved count from 4 to 5.
            Assert.Equal(5, Saved("guests"));
        }

        // The MoneyBar's star thresholds; only stars better than the saved ones are saved.
        [Fact]
        public void StarsFollowTheThresholdsAndOnlyBetterOnesAreSaved()
        {
            GameScenes.LevelScene level = LoadLevel(1, () =>
            {
                ProfileManager.SetProperty("Star_0_Lvl_1", 40);
                ProfileManager.SetProperty("Star_1_Lvl_1", 100);
                ProfileManager.SetProperty("Star_2_Lvl_1", 80);
                ProfileManager.SetProperty("Star_3_Lvl_1", 100);
            });
            EngineDriver.SetField(level.Controller, "LevelTime", 1f);   // no guest comes
            SkipDialog(level);
            // Against 50, 110 and 170, 140 fills the first two stars, the third to (140 - 110) /
            // (170 - 110) = 0.5, and leaves the fourth empty without a golden heart.
            level.Controller.AddMoney("Order", 140, Vector3.zero);
            Assert.Equal(new[] { 1f, 1f, 0.5f, 0f }, level.MoneyBar.GetStarsProgres());

            Assert.True(EngineDriver.RunUntil(() => level.Results.gameObject.activeSelf, 5));
            // Each star keeps the larger of saved and earned: 40 becomes 100, 80 stays over 50,
            // and 100 stays over the new 100 and the new 0.
            Assert.Equal(new[] { 100, 100, 80, 100 }, Enumerable.Range(0, 4).Select(i => Saved("Star_" + i + "_Lvl_1")));
        }

        // Level start dialog
        [Fact]
        public void StartDialogShowsItsLinesInTurnWhileTimeIsPaused()
        {
            GameScenes.LevelScene level = LoadLevel(1);
            // A second is run with the dialog open; since timeScale is 0, PlayTime must still read
            // 0.
            EngineDriver.Run(1);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0f, EngineDriver.GetField<float>(level.Controller, "PlayTime"));
            Transform left = level.Dialog.transform.Find("left_panel"), right = level.Dialog.transform.Find("right_panel");
            string[] lines = { "Our café opens today", "The coffee machine", "Then click" }, names = { "Anna", "Max", "Anna" };
            for (int k = 0; k < lines.Length; k++)
            {
                // The speakers alternate: even lines use the left panel and odd lines the right,
                // and only one panel is shown at a time.
                Transform shown = k % 2 == 0 ? left : right;
                Assert.True(shown.gameObject.activeSelf && !(k % 2 == 0 ? right : left).gameObject.activeSelf);
                Assert.StartsWith(lines[k], Texts(shown)[0].text);
                Assert.Equal(names[k], Texts(shown)[1].text);
                Assert.Equal(0f, Time.timeScale);
                EngineDriver.Click(level.DialogNext.gameObject);
            }
            Assert.False(level.Dialog.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            EngineDriver.Run(1);
            // Over 0.9 after one second shows PlayTime runs at full speed once the dialog closes.
            Assert.True(EngineDriver.GetField<float>(level.Controller, "PlayTime") > 0.9f);
        }

        // A tutorial, built before the level starts: hints (wait for the machine's beans, meet the guest, make
        // coffee), a one-guest HardTutorialClientQueue for the level's queue, beans from a regenerator, and an
        // object only the tutorial shows.
        private static CTutorialHint[] BuildTutorial(GameScenes.LevelScene level, out GameObject tutorialOnly)
        {
            GameObject canvas = GameScenes.Root("TutorialCanvas");
            canvas.AddComponent<Canvas>();
            Transform hints = GameScenes.Node("Hints", canvas.transform).transform;
            var beansHint = GameScenes.Add<ObjectWatchingTutorialHint>("BeansHint", hints);
            var guestHint = GameScenes.Add<CTutorialHint>("GuestHint", hints);
            var coffeeHint = GameScenes.Add<CTutorialHint>("CoffeeHint", hints);
            // The hints form a chain through NextHint; the last one has no NextHint and instead
            // waits for level.Coffee through NeedToEnd.
            EngineDriver.SetField(beansHint, "NextHint", guestHint);
            EngineDriver.SetField(guestHint, "NextHint", coffeeHint);
            EngineDriver.SetField(coffeeHint, "NeedToEnd", level.Coffee);

            var beans = level.Machine.gameObject.AddComponent<Interactable.UseCounter>();
            var refill = level.Machine.gameObject.AddComponent<Interactable.UseRegenerator>();
            EngineDriver.SetField(refill, "DeltaTime", 1f);
            EngineDriver.SetField(refill, "count", 1);
            // The beans hint watches the counter that the regenerator refills, so the first hint
            // can move on without a click.
            EngineDriver.SetField(beansHint, "InteractableObject", beans);
            // The canvas stays inactive until every hint and field is wired, so CTutorialControl
            // starts only with the whole chain in place.
            canvas.AddComponent<CTutorialControl>();

            // With the level's own queue off, only the tutorial queue brings a guest.
            level.Queue.gameObject.SetActive(false);
            var queue = GameScenes.Node("TutorialQueue", null, false).AddComponent<HardTutorialClientQueue>();
            // The level queue's menu, places and looks are shared, so the tutorial guest sits and
            // orders just as a level guest would.
            foreach (string field in new[] { "MenuResourses", "SimpleResourses", "Queue", "ClientPlases", "AnimationSets" })
            {
                EngineDriver.SetField(queue, field, EngineDriver.GetField<object>(level.Queue, field));
            }
            EngineDriver.SetField(queue, "StartTime", 0f);
            EngineDriver.SetField(queue, "ThirdQueue", new List<OrderType>());
            EngineDriver.SetField(queue, "photoOrder", new List<OrderType>());

            tutorialOnly = GameScenes.Node("Arrow", null);
            // With hints off this object is destroyed, and the test checks it through
            // tutorialOnly.
            tutorialOnly.AddComponent<TutorialOffDestroy>();
            canvas.SetActive(true);
            return new CTutorialHint[] { beansHint, guestHint, coffeeHint };
        }

        private static int ShownHint(CTutorialHint[] hints)
        {
            // FindIndex gives -1 when no hint is active.
            return Array.FindIndex(hints, h => h.gameObject.activeInHierarchy);
        }

        // Tutorial
        [Fact]
        public void TutorialStepsShowTheHintChainAndEndTheLevelWithItsGuest()
        {
            GameScenes.LevelScene level = LoadLevel(1);
            CTutorialHint[] hints = BuildTutorial(level, out _);
            SkipDialog(level);
            // The queue's first step asks for the next hint; the first waits for the machine's beans.
            EngineDriver.Run(0.5f);
            Assert.Equal(0, ShownHint(hints));
            Assert.True(EngineDriver.RunUntil(() => ShownHint(hints) == 1, 2));
            // The guest's steps move on; the last hint holds until there is coffee.
            Assert.True(EngineDriver.RunUntil(() => Wants(level, level.Coffee), 20));
            EngineDriver.Run(1);
            Assert.Equal(2, ShownHint(hints));
            EngineDriver.Click(level.Machine.gameObject);
            Assert.True(EngineDriver.RunUntil(() => ShownHint(hints) == -1, 5));

            EngineDriver.Click(level.Place.gameObject);
            Assert.True(EngineDriver.RunUntil(() => Wants(level, level.Payoff), 20));
            EngineDriver.Click(level.Place.gameObject);
            // The tutorial's one guest has left: the level ends long before its time.
            Assert.True(EngineDriver.RunUntil(() => level.Results.gameObject.activeSelf, 10));
            // PlayTime under 30 shows the level ended because its one guest left, and not because
            // its time ran out.
            Assert.True(EngineDriver.GetField<float>(level.Controller, "PlayTime") < 30);
        }

        // With the hints switched off no hint shows and the tutorial's objects go.
        [Fact]
        public void WithHintsOffNoHintShowsAndTutorialObjectsGo()
        {
            // isShowHint is a common property and not a per-profile one, so it is set with
            // SetCommonProperty.
            GameScenes.LevelScene level = LoadLevel(1, () => ProfileManager.SetCommonProperty("isShowHint", 0));
            CTutorialHint[] hints = BuildTutorial(level, out GameObject tutorialOnly);
            SkipDialog(level);
            // Unity's == reports a destroyed object as null even though the C# reference remains,
            // which is why this uses == rather than Assert.Null.
            Assert.True(tutorialOnly == null);
            // RunUntil returns false when no hint shows within ten seconds.
            Assert.False(EngineDriver.RunUntil(() => ShownHint(hints) >= 0, 10));
            Assert.True(Wants(level, level.Coffee));
        }

        // Shop upgrades
        [Fact]
        public void UpgradeIsBoughtOnlyWithEnoughUpgradeMoney()
        {
            GameScenes.LevelScene level = LoadLevel(1, () => ProfileManager.SetProperty("UpgradeMoney", 30));
            SkipDialog(level);
            GameObject bubble = EngineDriver.GetField<GameObject>(level.Shop, "Bubble");
            SpriteRenderer flowers = level.Upgradable.GetComponent<SpriteRenderer>();
            Assert.Null(flowers.sprite);   // not bought: the café shows none

            EngineDriver.PointerEnter(level.Upgrade.gameObject);
            Assert.True(bubble.activeSelf);
            Assert.Equal("Flowers on the tables: 50", bubble.GetComponentInChildren<Text>().text);
            EngineDriver.PointerExit(level.Upgrade.gameObject);
            Assert.False(bubble.activeSelf);

            EngineDriver.Click(level.Upgrade.gameObject);   // the purchase opens; 30 is too little for 50
            GameObject shopping = level.ShopBuy.transform.parent.gameObject;
            Assert.True(shopping.activeSelf);
            Assert.Equal("Flowers on the tables: 50", shopping.GetComponentInChildren<Text>().text);
            // With 30 for a price of 50, Buy only closes the purchase: the upgrade stays offered
            // and the money is unchanged.
            EngineDriver.Click(level.ShopBuy.gameObject);
            Assert.False(shopping.activeSelf);
            Assert.True(level.Upgrade.gameObject.activeSelf);
            Assert.Equal(30, ProfileManager.GetProperty("UpgradeMoney"));

            // 80 is enough for 50 and leaves the 30 saved below.
            ProfileManager.SetProperty("UpgradeMoney", 80);
            EngineDriver.Click(level.Upgrade.gameObject);
            EngineDriver.Click(level.ShopBuy.gameObject);
            Assert.False(level.Upgrade.gameObject.activeSelf);
            Assert.Equal("flowers_upgraded", flowers.sprite.name);
            Assert.Equal(5, level.Place.bonusTips);   // the guests tip for it
            Assert.Equal(30, Saved("UpgradeMoney"));
            Assert.Equal(1, Saved("Upgrade_Flowers"));
            Assert.Equal(1, Saved("UpgradsOnSetting_0"));
        }

        // Workers' hats
        [Fact]
        public void WorkersWearTheSettingsHatAfterLevelFive()
        {
            // The first load boots and creates the profile; each loop pass then reloads the scene
            // with another level number and no new boot.
            LoadLevel(12);
            foreach (var (number, hat) in new[] { (12, "cowboy_hat"), (5, "no_hat") })
            {
                GameController.CurrentLevelNumber = number;
                GameScenes.LevelScene level = LoadLevelScene();
                EngineDriver.Run(0.2f);
                Assert.True(level.Waiter.gameObject.activeSelf);
                // Layer 1 of the hat's Animator carries the hat state; the hat name doubles as the
                // failure message.
                Assert.True(level.Waiter.transform.Find("Hat").GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName(hat), hat);
            }
        }
    }
}
