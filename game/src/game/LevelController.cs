using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    // The level's UI root (children: InterfacePanel, the ShopPanel, the MoneyBar, the results panel).
    // Starts the level's parts, keeps its resources, money and golden hearts, ends it and shows the results.
    public class LevelController : MonoBehaviour
    {
        public static LevelController Instance { get; private set; }

        public Sprite PayoffSprite;
        public Sprite PhotoSprite;
        public ParticleSystem ClientClickFX;
        public ParticleSystem DefaultFx;

        // seconds of play (paused time not counted) after which no new client comes
        [SerializeField]
        private float LevelTime = 300;
        // golden hearts that fill the fourth star
        [SerializeField]
        private int NeedGoldenHearts = 5;
        // whether a click on an inventory slot drops its item (Inventory.IsRemovable)
        [SerializeField]
        private bool IsRemovableInventory;
        // an inactive template: each income is a copy of it beside it
        [SerializeField]
        private IncomeText IncomeTextPrefab;

        private const int StackBonus = 5;
        private const int TipsPerUpgrade = 5;

        public int AllClientCount { get; set; }
        public int InGameClientCount { get; set; }

        private readonly HashSet<Sprite> ExistResourses = new HashSet<Sprite>();
        private MoneyBar MoneyBar;
        private HardTutorialClientQueue TutorialQueue;
        private float PlayTime;
        private bool IsStarted, IsFinished;
        private int BonusCount;
        private string StackReason;
        private int StackCount;

        // No new client comes: the play time is over, or in the tutorial all its clients have left.
        public bool IsEndLevel
        {
            get
            {
                if (TutorialQueue != null)
                {
                    return AllClientCount - InGameClientCount >= TutorialQueue.GetClientsCount();
                }
                return PlayTime >= LevelTime;
            }
        }

        void Awake()
        {
            Instance = this;
        }

        // One frame after the level's objects started (workers and upgrades register themselves in their Start).
        IEnumerator Start()
        {
            yield return null;

            MoneyBar = GetComponentInChildren<MoneyBar>(true);
            Inventory.IsRemovable = IsRemovableInventory;

            foreach (Interactable.InteractableObject obj in FindObjectsOfType<Interactable.InteractableObject>())
            {
                obj.OnLevelStart();
            }

            // a counter none of whose resources exist yet waits for the crafts of the others
            List<Interactable.FlagUseCounter> waiting = new List<Interactable.FlagUseCounter>(FindObjectsOfType<Interactable.FlagUseCounter>());
            int waitingCount;
            do
            {
                waitingCount = waiting.Count;
                waiting.RemoveAll(f => !f.LevelStart(true));
            } while (waiting.Count > 0 && waiting.Count < waitingCount);
            waiting.ForEach(f => f.LevelStart(false));

            FindObjectOfType<Inventory>().LevelStart();

            TutorialQueue = FindObjectOfType<HardTutorialClientQueue>();
            foreach (ClientQueue queue in FindObjectsOfType<ClientQueue>())
            {
                queue.LevelStart();
            }

            Worker.ShowAllWorkers();
            StartUpgrade();
            IsStarted = true;
        }

        void Update()
        {
            if (!IsStarted || IsFinished)
            {
                return;
            }

            PlayTime += Time.deltaTime;
            if (IsEndLevel && InGameClientCount <= 0)
            {
                IsFinished = true;
                ShowResults();
            }
        }

        private void ShowResults()
        {
            float[] stars = MoneyBar.GetStarsProgres();
            stars[3] = Mathf.Clamp01((float)BonusCount / NeedGoldenHearts);
            GetComponentInChildren<MiniGameResult>(true).Show(stars);

            string heartKey = "Star_3_Lvl_" + GameController.CurrentLevelNumber;
            int heart = Mathf.FloorToInt(stars[3] * 100f);
            if (heart > ProfileManager.GetProperty(heartKey))
            {
                ProfileManager.SetProperty(heartKey, heart);
            }

            ProfileManager.SetProperty("UpgradeMoney", ProfileManager.GetProperty("UpgradeMoney") + MoneyBar.GetMoneyCount());
            AwardController.Instance.AddResults();
            ProfileManager.SaveProfile();
        }

        public bool IsExistResourse(Sprite resourse)
        {
            return resourse != null && ExistResourses.Contains(resourse);
        }

        public void AddExistResourse(Sprite resourse)
        {
            if (resourse != null)
            {
                ExistResourses.Add(resourse);
            }
        }

        // count 0: whether the resource fits into the inventory, 1: put it there, -1: take it out
        public bool AddResource(Sprite resourse, int count)
        {
            return Inventory.ChangeInventoryObject(resourse, count);
        }

        public int GetResourceCount(Sprite resourse)
        {
            return Inventory.GetResourceCount(resourse);
        }

        public void AddMoney(string reason, int money, Vector3 position)
        {
            MoneyBar.AddMoney(money);
            ShowIncome(reason, "+" + TextReplaceController.GetCulturedNumber(money), false, position);
        }

        public void AddBonus(string reason, Vector3 position)
        {
            BonusCount++;
            ShowIncome(reason, "+1", true, position);
        }

        private void ShowIncome(string reason, string income, bool isHeart, Vector3 position)
        {
            IncomeText text = Instantiate(IncomeTextPrefab, IncomeTextPrefab.transform.parent);
            StartCoroutine(text.Show(TextReplaceController.GetTextByKey(reason), income, isHeart, position));
        }

        public void CheckFoodBonus(string reason, Vector3 position)
        {
            CheckStackBonus(reason, position);
        }

        public void CheckMoneyBonus(string reason, Vector3 position)
        {
            CheckStackBonus(reason, position);
        }

        // The same service done several times in a row (food brought, money taken) earns StackBonus
        // for each one after the first.
        private void CheckStackBonus(string reason, Vector3 position)
        {
            StackCount = reason == StackReason ? StackCount + 1 : 1;
            StackReason = reason;
            if (StackCount > 1)
            {
                AddMoney(reason, StackBonus * (StackCount - 1), position);
            }
        }

        // The upgrades bought for the setting's café please its guests: each adds TipsPerUpgrade to every paid order.
        public void StartUpgrade()
        {
            int tips = TipsPerUpgrade * ProfileManager.GetProperty("UpgradsOnSetting_" + GameController.CurrentSettingIndex);
            foreach (ClientPlace place in FindObjectsOfType<ClientPlace>())
            {
                place.bonusTips = tips;
            }
        }
    }
}
