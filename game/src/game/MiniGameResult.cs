/*
 * Shows a mini-game's result panel. Show saves each of the three star fills as a best-so-far
 * percentage and opens the panel. StarsAnimate then fills the star icons one after another.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class MiniGameResult : MonoBehaviour 
	{
		[SerializeField]
		private Text title;

		const int StarsCount = 3;
		const float FillSpeed = 2.0f;

		public void Show(float[] starsFill)
		{
			title.text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);

            this.GetComponent<Panel>().Open();
            Transform stars = transform.Find("Stars");
            for (int i = 0; i < StarsCount; i++)
            {
                // The fill is clamped to 1 and scaled, so 0.734 gives 73 and 1.4 gives 100. The
                // saved value is only ever raised here.
                int starValue = Mathf.FloorToInt(Mathf.Min(starsFill[i], 1f) * 100f);
                string saveString = "Star_" + i + "_Lvl_" + GameController.CurrentLevelNumber;
                int lastValue = ProfileManager.GetProperty(saveString);
                    
                if (starValue > lastValue)
                    ProfileManager.SetProperty(saveString, starValue);
            }

            StartCoroutine(StarsAnimate(stars, starsFill));
        }

        


        private IEnumerator StarsAnimate(Transform stars, float[] starsFill)
		{
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < StarsCount; i++)
			{
				Transform star = stars.GetChild(i);
				Image SilverStar = star.Find("SilverStar").GetComponent<Image>();
				GameObject GoldStar = star.Find("GoldStar").gameObject;
				// Each silver star fills at 2 units per second, so a full star takes about 0.5 s.
				// A gold star appears at a fill of 1 or more and adds a 0.5 s pause.
				for (float fillAmount = 0; fillAmount < starsFill[i]; fillAmount += FillSpeed * Time.deltaTime)
				{
					SilverStar.fillAmount = fillAmount;
					yield return null;
				}
				
				SilverStar.fillAmount = starsFill[i];
				GoldStar.SetActive(starsFill[i] >= 1);

                if (GoldStar.activeSelf == true)
                    yield return new WaitForSeconds(0.5f);
			}
        }

	}
}
