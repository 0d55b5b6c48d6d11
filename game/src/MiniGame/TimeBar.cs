/*
 * Counts down from the last star level, shrinks a bar in proportion to the time left, and
 * collapses each star marker once the time falls below its level. GetStarsProgres reports how full
 * each band between levels is.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    public class TimeBar:MonoBehaviour
    {
        [SerializeField]
        float[] StarLevels = new float[] { 0f, 700f, 900f, 1100f }; // sec

        [SerializeField]
        List<RectTransform> Stars = new List<RectTransform>();

        private float MaxTime;

        private float BarMaxSize;

        private float TimeLeft;

        [SerializeField]
        RectTransform Bar;

        private void Awake()
        {
            MaxTime = StarLevels[3];
            TimeLeft = MaxTime;
            BarMaxSize = Bar.sizeDelta.x;
            for (int i = 0; i < Stars.Count; i++)
            {
                // Each marker sits at level/max of the bar width, e.g. 700 of 1100 on a 550-wide
                // bar is at 350.
                Stars[i].transform.localPosition = new Vector2(BarMaxSize* StarLevels[i]/ MaxTime, 0);
            }
            // Sizes the bar and stars at once, and also subtracts one deltaTime.
            Update();
        }

        public float[] GetStarsProgres()
        {
            float[] result = new float[4];
            float FirstPart = 0;

            for (int i = 0; i < StarLevels.Length; i++)
            {
                // Each entry is the clamped fraction of TimeLeft within the band above the
                // previous level. With levels 0, 700, 900, 1100 and 800 left, the result is 1, 1,
                // 0.5, 0, and entry 0 divides by zero and clamps to 1.
                result[i] = Mathf.Clamp01((TimeLeft - FirstPart) / (StarLevels[i] - FirstPart));
                FirstPart = StarLevels[i];
            }
            return result;
        }

        private void Update()
        {
            TimeLeft -= Time.deltaTime;
            Bar.sizeDelta = new Vector2(BarMaxSize * Mathf.Clamp01(TimeLeft / MaxTime),Bar.sizeDelta.y);
            for (int i = 0; i < Stars.Count; i++)
            {
                // Star i collapses once TimeLeft is below its level, so with these levels the last
                // star goes on the first frame.
                if (TimeLeft< StarLevels[i])
                {
                    Stars[i].sizeDelta = new Vector2(0, 400);
                }
            }
        }

    }
}
