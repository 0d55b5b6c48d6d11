/*
 * Draws a place's order bubble: the requested sprites in slots, and the patience shown as three
 * hearts that drain in sequence. Each heart covers a segment of seconds in HeartsTimeScales.
 * SetGoldenHeartsCount decides which hearts use golden images and which fill Image SetAngryTime
 * updates, so Start must run it before the first SetAngryTime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class ClientPlaceOrder : MonoBehaviour
    {
        /// <summary>
        /// Public and mutable: ShowPhotoOrder changes it, and ResetHeartsTimeScales copies the
        /// defaults back.
        /// </summary>
        public float[] HeartsTimeScales = new float[] { 40, 30, 30 };
        private readonly float[] DefaultHeartsTimeScales = new float[] { 40, 30, 30 };
        private Image[] Hearts;
        private Image[] ActiveHearts = new Image[3];

        void Start()
        {
            Hearts = transform.GetChild(0).GetChild(0).GetComponentsInChildren<Image>();
            SetGoldenHeartsCount(0);
        }

        public void ResetHeartsTimeScales()
        {
            HeartsTimeScales = new float[DefaultHeartsTimeScales.Length];
            for (int i = 0; i < HeartsTimeScales.Length; i++)
            {
                HeartsTimeScales[i] = DefaultHeartsTimeScales[i];
            }
        }

        public void SetGoldenHeartsCount(int count)
        {
            // Each heart uses four images: a normal frame, a normal fill, a golden frame and a
            // golden fill. Golden hearts are assigned from the last heart backward, so with 12
            // images and count 1, the heart at image 8 is golden and the hearts at images 4 and 0
            // are normal. ActiveHearts holds three entries.
            int step = 4;
            for (int t = Hearts.Length - step; t >= 0; t -= step)
            {
                Hearts[t].gameObject.SetActive(count <= 0);
                Hearts[t + 2].gameObject.SetActive(count > 0);
                ActiveHearts[t / step] = Hearts[t + (count > 0 ? 3 : 1)];
                count--;
            }
        }

        public void SetAngryTime(float time)
        {
            for (int i = 0; i < ActiveHearts.Length; ++i)
            {
                if (HeartsTimeScales[i] <= 0)
                {
                    ActiveHearts[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    // Time is spent from the first heart onward. With scales 40, 30, 30 and time
                    // 55, the first fill gets 55/40, which Image clamps to full; the second gets
                    // 15/30 = 0.5; and the third is hidden because the time left is -15.
                    ActiveHearts[i].fillAmount = time / HeartsTimeScales[i];
                    ActiveHearts[i].transform.parent.gameObject.SetActive(time > 0);
                    time -= HeartsTimeScales[i];
                }
            }
        }

        public void ShowOrder(System.Collections.Generic.List<Sprite> res)
        {
            bool show = res != null && res.Count > 0;
            transform.GetChild(0).gameObject.SetActive(show);

            if (!show) return;

            // Slot i shows res[i-1], and slots beyond the order are hidden. Sprites beyond the
            // slot count are not drawn.
            for (int i = 1; i < transform.GetChild(0).childCount; i++)
            {
                Image image = transform.GetChild(0).GetChild(i).GetComponent<Image>();
                image.useSpriteMesh = true;
                image.gameObject.SetActive(i <= res.Count);
                if (i <= res.Count)
                {
                    image.sprite = res[i - 1];
                }
            }
        }
    }
}
