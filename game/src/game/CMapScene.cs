/*
 * Builds and drives the level-select map. Awake seeds lastLevels and lowers limits outside
 * collector mode. Start unlocks cartoon buttons and toggles purchase panels. It then initialises
 * level buttons through InstantiateButtons, which stores the newest playable level per group in
 * lastLevels, opens the screen holding that level, feeds award progress and saves the profile.
 * Screen changes fade a black overlay around SetLevelScreen, which shifts the "Move" rect, and the
 * bubble methods share one tooltip object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game
{
    public class CMapScene : MonoBehaviour
    {
        public int debug_levels_count = 13;
        public int extra_levels_count = 18;
        public int collections_levels_count = 15;
        
        public Sprite[] extraSprites = new Sprite[5];
        public Sprite[] starSprites = new Sprite[5];
        private int ScreenMax = 5;
        public AudioClip bonusLevelMove;
        private RectTransform Move;
		public GameObject bubble;
		/// <summary>
		/// Newest playable level per group: 0 standard, 1 extra, 2 the rest. Awake seeds it from
		/// the three counts before the non-collector override of debug_levels_count, and
		/// InstantiateButtons replaces entries when it finds a playable level.
		/// </summary>
		private int[] lastLevels;

        /// <summary>
        /// Prerequisite table indexed by level % 100, where each entry names the level whose first
        /// star must be complete. Level 1 maps to itself, which AllPreviousDone treats as open, and
        /// level 7 maps to 6. The extra and collections tables below use the same scheme for levels
        /// 101 and up and 1001 and up.
        /// </summary>
        public int[] standartLevelActivators = new int[]{0,1,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,31,32,33,34,35,36,37,38,39,40,41,42,43,44,45,46,47,48,49,50,51,52,53,54,55,56,57,58,59,60,61,62,63,64,65};
        public int[] extraLevelActivators = new int[]{0,101,101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117};
        public int[] collectionsLevelActivators = new int[]{0,1001,1001,1002,1003,1004,1005,1006,1007,1008,1009,1010,1011,1012,1013,1014};

        [SerializeField] private GameObject LeftButton, RightButton;
        [SerializeField] private Image BlackScreen;

        private int CurrentLevelScreen;
		
        private void Awake()
        {
            lastLevels = new int[] { debug_levels_count, extra_levels_count, collections_levels_count };
            Move = GameObject.Find("Move").GetComponent<RectTransform>();
            if (!GameController.isCollectorMode)
            {
                ScreenMax = 4;
                debug_levels_count = 50;
            }
        }

        void SetCartoons()
        {
            if (GameController.isMapCheats)
                return;

            // cartoon_N, for N from 1 to 8, is enabled once Star_0 of level arr[N] is above zero.
            // So cartoon_2 needs level 10, and cartoon_6 and cartoon_7 both need level 50. Cheat
            // mode leaves the buttons as the scene has them.
            int[] arr = { 00, 00, 10, 20, 30, 40, 50, 50, 60 };
            for (int i = 1; i < arr.Length; i++)
            {
                int curLevel = arr[i];
                var cartoon = GameObject.Find("cartoon_" + i);
                if (cartoon)
                {
                    var btn = cartoon.GetComponent<Button>();
                    btn.interactable = ProfileManager.GetProperty("Star_0_Lvl_" + curLevel) > 0;
                }
            }
        }

		void Start()
		{
		    bool isMapCheats = GameController.isMapCheats;
            bool isCollectors = GameController.isCollectorMode;
            Transform LevelsHolder_Ext = Move.Find("ExtraLevels");
            Transform LevelsHolder_Str = Move.Find("StandartLevels");
            SetCartoons();
    
            var buyLevelsPanels = GameObject.Find("CE_Panels").transform;
            // Child 0 shows until level 50's first star is complete, and child 1 shows after that
            // while its isShow flag is unset. This runs before InstantiateButtons sets that flag,
            // so child 1 appears on the first map visit after the star is earned.
            bool isFirstPanel = ProfileManager.GetProperty("Star_0_Lvl_50") < 100;
            buyLevelsPanels.GetChild(0).gameObject.SetActive(isFirstPanel);
            isFirstPanel = !isFirstPanel && ProfileManager.GetProperty("Star_0_Lvl_50_isShow")<=0;
            buyLevelsPanels.GetChild(1).gameObject.SetActive(isFirstPanel);

            // Levels 1–60 and 61–66 go through separate calls, so each stores its own playable
            // level: the first in lastLevels[0], the second in lastLevels[2] after its +140 shift.
            // The returned counts are not used.
            InstantiateButtons(LevelsHolder_Str, 60, 0, isMapCheats, starSprites);
            InstantiateButtons(LevelsHolder_Str, 6, 60, isMapCheats, starSprites);
            InstantiateButtons(LevelsHolder_Ext, extra_levels_count, 100, isMapCheats, extraSprites);

			// Ten levels per screen: level 34 opens screen 3, and level 10 opens screen 0. This
			// runs after the button pass, so it uses the newly found level.
			int curLevel = (lastLevels[0] - 1) / 10;
			
            SetLevelScreen(curLevel);
            LeftButton.GetComponent<Button>().onClick.AddListener(()=>{ ChangeLevelScreen(-1); });
            RightButton.GetComponent<Button>().onClick.AddListener(() => { ChangeLevelScreen( +1); });

            // A complete Star_2 on levels 1–10 adds to ach_Setting_1, on 11–20 to ach_Setting_2,
            // and so on up to level 60. A complete Star_3 on any level up to debug_levels_count
            // adds to golden_hearth.
            for (int i = 1; i <= debug_levels_count; i++)
            {
                if (i <= 60 && ProfileManager.GetProperty($"Star_2_Lvl_{i}") >= 100)
                    AwardController.Instance.AddProgress($"ach_Setting_{(i-1)/10 + 1}");

                if (ProfileManager.GetProperty($"Star_3_Lvl_{i}") >= 100)
                    AwardController.Instance.AddProgress("golden_hearth");
            }
            int sumUpgads = 0;
            for (int i = 0; i < 6; i++)
            {
                sumUpgads += ProfileManager.GetProperty($"UpgradsOnSetting_{i}");
            }
            AwardController.Instance.AddProgress("price_tag", sumUpgads);

            // SaveProfile also persists the isShow flags that InitButton set during this Start.
            AwardController.Instance.SetResults();
            ProfileManager.SaveProfile();

        }

        public void ChangeLevelScreen(int delta)
        {
            StartCoroutine(AnimationLevelScreenChange(CurrentLevelScreen + delta));
        }


        private IEnumerator AnimationLevelScreenChange(int levelScreen)
        {
            BlackScreen.gameObject.SetActive(true);

            // t climbs from -1 to 0 at 2/allTime per second, so alpha = 1 - t² rises from 0 to 1
            // in 0.25 s. The second loop takes t from 0 to 1 and fades back out over another 0.25
            // s, and SetLevelScreen runs in between at full black.
            float allTime = 0.5f;
            float t = -1f;
            while (t < 0f)
            {
                BlackScreen.color = new Color(0f, 0f, 0f, 1f-t*t);
                yield return null;
                t += Time.deltaTime/ allTime * 2;
			}
            t = 0f;
            BlackScreen.color = new Color(0f, 0f, 0f, 1f);
            yield return null;
            SetLevelScreen(levelScreen);
            yield return null;
            while(t<1f)
            {
                BlackScreen.color = new Color(0f, 0f, 0f, 1f-t*t);
                yield return null;
                t += Time.deltaTime/ allTime * 2;
            }
            BlackScreen.color = new Color(0f, 0f, 0f, 1f);
            BlackScreen.gameObject.SetActive(false);
        }

        private void SetLevelScreen(int levelScreen)
        {
            var Move = GameObject.Find("Move").GetComponent<RectTransform>();
            CurrentLevelScreen = System.Math.Min(System.Math.Max(levelScreen, 0), ScreenMax);
            // Each screen step moves 1920 units, two fifths of 4800: screen 0 puts x at 4800,
            // screen 2 at 960 and screen 5 at -4800.
            float full = 4800;
            float add = full / 5;
            Move.anchoredPosition = new Vector2( full - CurrentLevelScreen*2*add, 0f);
            LeftButton.SetActive(CurrentLevelScreen > 0);
            RightButton.SetActive(CurrentLevelScreen < ScreenMax);
        }

		/// <summary>
		/// Walks levels shift+1 to shift+level_count, skipping numbers with no level_N button, and
		/// returns how many buttons have at least one star rather than a star total.
		/// </summary>
		private int InstantiateButtons(Transform LevelsHolder, int level_count, int shift, bool isCheats, Sprite[] sprites)
		{
			int star_count = 0;
			int level_activated = 0;

			Transform pointer = LevelsHolder.Find("pointer");
			var SetSelectLvlPanel = GameObject.Find("Canvas_UI").transform.Find("MapPanel").Find("SelectLevelPanel").GetComponent<LevelDescription>();

			for (int i = shift + 1; i <= (level_count + shift); i++)
			{
				var buttonObject = LevelsHolder.Find("level_" + i)?.GetComponent<LevelButton>();
				if (buttonObject)
				{
                    int num = buttonObject.InitButton(i, SetSelectLvlPanel);
                    if (num > 0)
						star_count++;

					// A starless button whose prerequisite is done is the playable one. num
					// becomes -1 so the button stays interactable, and the pointer moves there. A
					// later match in the loop overrides it.
					if (num == 0 && AllPreviousDone(i))
					{
						num = -1;
						level_activated = i;
						if (pointer)
                            pointer.transform.position = buttonObject.transform.position;
					}

                    buttonObject.SetInteractable(num != 0 || isCheats);


                    EventTrigger trigger = buttonObject.gameObject.AddComponent<EventTrigger>();
                    EventTrigger.Entry entryShow = new EventTrigger.Entry();
                    entryShow.eventID = EventTriggerType.PointerEnter;
                    int preLevel = GetPreviousIndex(i);
                    entryShow.callback.AddListener((e) => ShowBubbleNamedButton(buttonObject.GetComponent<Button>(), preLevel));
                    trigger.triggers.Add(entryShow);

                    EventTrigger.Entry entryHide = new EventTrigger.Entry();
                    entryHide.eventID = EventTriggerType.PointerExit;
                    entryHide.callback.AddListener((e) => HideBubble());
                    trigger.triggers.Add(entryHide);


                }
            }
			// Levels 61–99 are shifted by 140, so 61 becomes 201 and level / 100 gives group 2.
			// Levels 1–60 give 0, 101–118 give 1, and 1000 and above is clamped to 2.
			if( level_activated > 0)
			{
				if (level_activated > 60 && level_activated < 100)
					level_activated += 140;
				var cur = level_activated / 100;
				if (cur > 2) 
					cur = 2;
				lastLevels[cur] = level_activated;
			}
            return star_count;
        }


		/// <summary>
		/// Returns true for a group's first level, whose table entry is itself. Otherwise j is read
		/// in base-10000 chunks, each naming a level whose Star_0 must be at least 100. The tables
		/// hold values below 10000, so one level is checked; for example, level 102 needs
		/// Star_0_Lvl_101.
		/// </summary>
		bool AllPreviousDone(int i)
		{
			int j = GetPreviousIndex(i);
            if (j == i)
                return true;
            else
            {
                while (j > 0)
                {
                    if (ProfileManager.GetProperty($"Star_0_Lvl_{j % 10000}") < 100)
                        return false;
                    j /= 10000;
                }
                return true;
            }
        }

        /// <summary>
        /// level / 100 picks the table (0 standard, 1 extra, 2 or more collections) and level % 100
        /// indexes it: 105 gives 104, and 1003 gives 1002.
        /// </summary>
        int GetPreviousIndex(int i)
        {
            int nextMask = i / 100;
            i %= 100;
            if (nextMask <= 0)
                return standartLevelActivators[i];
            else if (nextMask <= 1)
                return extraLevelActivators[i];
            else
                return collectionsLevelActivators[i];
        }

        public void MoveTo(Button _button)
        {
			CSoundManager.StartButtonSound(bonusLevelMove);
            SceneManager.Instance.MoveToScene(_button.name, false);
        }

        /// <summary>
        /// Runs only for interactable buttons and not while the left mouse button is held. Names
        /// are "level_" plus the number. Numbers above 60 within the hundred drop by 60, so level
        /// 63 reads "3 (A)", 105 reads "5 (A)" and 1003 reads "3 (B)".
        /// </summary>
        public void ShowBubble(Button _button)
        {
            if (!_button.interactable || Input.GetMouseButton(0))
                return;

            bubble.SetActive(true);
            int index = int.Parse(_button.name.Remove(0, 6));
            string lvl = index % 100 > 60 ? (index - 60).ToString() : (index % 100).ToString();
            if (index > 1000)
                lvl += " (B)";
            else if (index > 60)
                lvl += " (A)";
            bubble.transform.position = _button.GetComponent<Transform>().position;
            bubble.GetComponentInChildren<Text>().text = lvl;
            var temp = bubble.GetComponentInChildren<Image>().transform;
            bubble.transform.localScale = new Vector3(1f, 1f, 1f);
            temp.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// The button name splits at its last underscore into a text key and a parameter:
        /// "hint_room_3" gives "hint_room" and "3". A name with no underscore throws.
        /// </summary>
        public void ShowNamedBubble(Button _button)
        {
            if (!_button.interactable)
                return;

            bubble.SetActive(true);
            Transform BNbubble = bubble.transform;
            Text text = bubble.GetComponentInChildren<Text>();
            Transform img = bubble.GetComponentInChildren<Image>().transform;

            BNbubble.position = _button.GetComponent<Transform>().position;
            var ind = _button.name.LastIndexOf('_');
            var key = _button.name.Remove(ind);
            var param = _button.name.Remove(0, key.Length + 1);
            text.text = TextReplaceController.GetTextWithParameter(key, param);
            bubble.transform.localScale = new Vector3(1f, 1f, 1f);
            img.localScale = new Vector3(1f, 1f, 1f);
        }

        public void ShowBubble(string key)
        {
            bubble.SetActive(true);
            bubble.transform.position = Vector2.zero;
            bubble.GetComponentInChildren<Text>().text = TextReplaceController.GetTextByKey(key);
        }

        /// <summary>
        /// Unlike ShowBubble, this shows only over locked buttons. openLevel is the prerequisite
        /// level from GetPreviousIndex.
        /// </summary>
        public void ShowBubbleNamedButton(Button _button, int openLevel)
        {
            if (_button.interactable)
                return;
            bubble.SetActive(true);
            bubble.transform.position = _button.GetComponent<Transform>().position;
            Text text = bubble.GetComponentInChildren<Text>();
            Transform img = bubble.GetComponentInChildren<Image>().transform;
            text.text = TextReplaceController.GetTextWithParameter("openAfterLevel", openLevel);
            bubble.transform.localScale = new Vector3(1f, 1f, 1f);
            img.localScale = new Vector3(1f, 1f, 1f);
        }

        public void HideGoldStarBubble()
        {
            GameObject.Find("gold_star_buble").gameObject.SetActive(false);
        }


        /// <summary>
        /// Clicks the playable standard level's button. In collector mode, once level
        /// debug_levels_count has a medal, it uses the lastLevels[2] level instead. GameObject.Find
        /// needs that button to be active.
        /// </summary>
        public void PlayLastLevel()
        {
			var level = lastLevels[0];
			if (GameController.isCollectorMode && ProfileManager.GetProperty("level" + debug_levels_count + "_medal") > 0)
				level = lastLevels[2];
			GameObject.Find("level_" + level).GetComponent<Button>().onClick.Invoke();
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void HideBubble()
        {
			if (bubble)
				bubble.SetActive(false);
        }
    }
}
