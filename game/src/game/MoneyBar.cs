/*
 * Draws a money progress bar with three star markers whose thresholds shift with the profile
 * difficulty. Awake adjusts the thresholds, scales the bar to 110% of the top threshold, places
 * and separates the stars, and draws the starting state. AddMoney only raises the target count.
 * FixedUpdate moves the displayed count toward the target in steps, filling the bar and enlarging
 * each star once its threshold is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
    public class MoneyBar : MonoBehaviour
    {
        [SerializeField]
        float EasyOffset = -150f;
        [SerializeField]
        float HardOffset = 80f;

        [SerializeField]
        float[] StarLevels = new float[] { 700, 900, 1100 };

        private int MaxMoney;
        private int ShowMoneyCount = -1;
        private float BarMaxSize;

        private int MoneyCount;
        private const int ShowMoneyStep = 4;
        [SerializeField]
        private RectTransform Bar;
        [SerializeField]
        List<RectTransform> Stars = new List<RectTransform>();

        void Awake()
        {
            AplyDifficultyOffset();

            // With the default top threshold of 1100, the full bar stands for 1210, so the last
            // star sits at about 91% of the bar width.
            MaxMoney = (int)(StarLevels[2] * 1.1f);
            BarMaxSize = Bar.sizeDelta.x;

            for (int i = 0; i < Stars.Count; i++)
            {
                Stars[i].localPosition = new Vector2(BarMaxSize * StarLevels[i] / MaxMoney, 0);
            }

            ResolvThreeStarColision(Stars[0], Stars[1], Stars[2]);

            // ShowMoneyCount starts at -1, so this call draws the bar and text for the initial
            // count.
            FixedUpdate();
        }

        /// <summary>
        /// Returns each star's share of its own segment. A count of 800 with thresholds 700, 900
        /// and 1100 gives 1, 0.5 and 0. Entries past StarLevels.Length stay 0.
        /// </summary>
        public float[] GetStarsProgres()
        {
            float[] res = new float[4];

            float prev = 0;

            for (int i = 0; i < StarLevels.Length; i++)
            {
                res[i] = Mathf.Clamp01((MoneyCount - prev) / (StarLevels[i] - prev));
                prev = StarLevels[i];
            }

            return res;
        }
        
        void FixedUpdate()
        {
            // The displayed count only climbs. If the real count falls below it, nothing is
            // redrawn.
            if (ShowMoneyCount >= MoneyCount)
            {
                return;
            }

            ShowMoneyCount = Mathf.Min(MoneyCount, ShowMoneyCount + ShowMoneyStep);

            Bar.sizeDelta = new Vector2(BarMaxSize * Mathf.Clamp01((float)ShowMoneyCount / MaxMoney), Bar.sizeDelta.y);
            GetComponentInChildren<Text>().text = TextReplaceController.GetCulturedNumber(ShowMoneyCount);
            for (int i = 0; i < Stars.Count; i++)
            {
                if (ShowMoneyCount >= StarLevels[i])
                {
                    Stars[i].sizeDelta = new Vector2(0, 400);
                }
            }
        }

        public void AddMoney(int add)
        {
            MoneyCount += add;
        }

        /// <summary>
        /// When the gap is narrower than the first marker's width, the overlap is split between the
        /// two stars. A coef of 0 moves both apart by half; 1 moves only the second one right; -1
        /// moves only the first one left. With width 100, gap 60 and coef 0, they move by -20 and
        /// +20.
        /// </summary>
        void ResolvTwoStarColision(RectTransform RTB0, RectTransform RTB1, float coef)
        {
            float delta = (RTB1.anchoredPosition.x - RTB0.anchoredPosition.x);
            if (delta >= RTB0.sizeDelta.x)
            {
                return;
            }

            Vector2 shift = new Vector2((RTB0.sizeDelta.x - delta)/2, 0);

            RTB0.anchoredPosition += shift * (coef - 1);
            RTB1.anchoredPosition += shift * (coef + 1);
        }

        void ResolvThreeStarColision(RectTransform RTB0, RectTransform RTB1, RectTransform RTB2)
        {
            float hw  = RTB0.sizeDelta.x;

            float delta0 = RTB1.anchoredPosition.x - RTB0.anchoredPosition.x;
            float delta1 = RTB2.anchoredPosition.x - RTB1.anchoredPosition.x;

            
            // hw is the first star's width. A gap wider than 1.5 widths leaves that pair alone,
            // and only the other pair is separated.
            if (delta0 > hw * 1.5f)
            {
                ResolvTwoStarColision(RTB1, RTB2, 0);
                return;
            }

            if (delta1 > hw * 1.5f)
            {
                ResolvTwoStarColision(RTB0, RTB1, 0);
                return;
            }

            if (delta0 > hw)
            {
                ResolvTwoStarColision(RTB1, RTB2, 0);
                ResolvTwoStarColision(RTB0, RTB1, 1);
                ResolvTwoStarColision(RTB1, RTB2, 1);
                return;
            }
            if (delta1 > hw)
            {
                ResolvTwoStarColision(RTB0, RTB1, 0);
                ResolvTwoStarColision(RTB1, RTB2, -1);
                ResolvTwoStarColision(RTB0, RTB1, -1);
                return;
            }


            // Both pairs are crowded, so the middle star stays put and the outer stars are pushed
            // outward.
            ResolvTwoStarColision(RTB0, RTB1, -1);
            ResolvTwoStarColision(RTB1, RTB2, 1);
        }

        internal int GetMoneyCount()
        {
            return MoneyCount;
        }
        void AplyDifficultyOffset()
        {
            DIFFICULTY_NAMES difficulty = ProfileManager.CurrentProfileDifficulty;

            if (difficulty == DIFFICULTY_NAMES.MIDLE)
            {
                return;
            }

            for (int i = 0; i < StarLevels.Length; i++)
            {
                // Any difficulty other than medium adds HardOffset on HARD and EasyOffset
                // otherwise. On easy, the default thresholds become 550, 750 and 950.
                StarLevels[i] += difficulty == DIFFICULTY_NAMES.HARD ? HardOffset : EasyOffset;
            }
        }
    }
}
