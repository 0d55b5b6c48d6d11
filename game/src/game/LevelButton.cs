/*
 * Sets up one map level button from saved star properties: its label, a click handler that opens
 * the select-level panel, star icons with a one-time appear animation, and its interactable state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class LevelButton : MonoBehaviour 
	{
		[SerializeField] private string CartoonName = "";

        public int InitButton(int i, LevelDescription SelectLevelPanel)
        {
            Text txt = transform.Find("Index").GetComponent<Text>();
            txt.text = TextReplaceController.GetShortLevelName(i);
            Button btn = GetComponent<Button>();

            btn.onClick.AddListener(() => { SelectLevelPanel.Show(gameObject.name, CartoonName); });
            if (!btn)
            {
                return 0;
            }
            int star_count = 0;
            int StartAnimationNum = 0;

            // Children 2 to 5 are the icons for stars 0 to 3. A star newly at 100 or more gets its
            // isShow flag set and plays ApearAfter_0, _1 and so on in the order found, so two new
            // stars animate in sequence.
            for (int j = 0; j < 4; j++) 
			{
                int need_anim = ProfileManager.GetProperty(string.Format("Star_{0}_Lvl_{1}_isShow", j, i));
                int star_activate = ProfileManager.GetProperty(string.Format("Star_{0}_Lvl_{1}", j, i));
				
                GameObject star = transform.GetChild(j + 2).gameObject;
                star.SetActive(star_activate >= 100);

                if (star_activate >= 100 && need_anim <= 0)
                {
                    ProfileManager.SetProperty(string.Format("Star_{0}_Lvl_{1}_isShow", j, i), 1);
                    var anim = star.GetComponent<Animator>();
                    anim.enabled = true;
                    anim.Play(string.Format("ApearAfter_{0}",StartAnimationNum++));
                }

                // The result is the highest earned of stars 0–2 plus one, not a count: stars 0 and
                // 2 earned give 3. Star 3 never counts.
                if (star_activate >= 100 && j < 3)
                    star_count = j + 1;
            }

            return star_count;
        }

        public void SetInteractable(bool isInteractable)
        {
            Button btn = GetComponent<Button>();
            btn.interactable = isInteractable;
            for (int j = 0; j < 2; j++)
            {
                transform.GetChild(j).gameObject.SetActive(isInteractable);
            }
        }
    }
}
