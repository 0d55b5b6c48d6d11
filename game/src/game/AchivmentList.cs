/*
 * On Start, creates one Achivment entry under this transform for each award from AwardController.
 * Each entry's tip gets the award text, plus a localized "Collected" progress line while the award
 * is unfinished or an empty line once it is complete.
 */
using UnityEngine;

namespace game {
public class AchivmentList : MonoBehaviour {
    [SerializeField]
	private Achivment AwardPrefab;

	private void Start() {InstantiateAwards();}

	private void InstantiateAwards() {
		
		foreach(Award award in AwardController.Instance.GetAllAchievments()) {
			Achivment instance = Instantiate(AwardPrefab, transform);
			instance.ParentStart(award.Image);


            int profile_award_resource = ProfileManager.GetProperty(award.Resource);
			// For example, a profile value of 3 with NeedCount 10 passes "3/10" as the parameter;
			// a complete award passes "", which turns the entry white.
			string tipResult = award.IsComplete(profile_award_resource) ? 
                                "" : TextReplaceController.GetTextWithParameter("Collected", 
                                                                                profile_award_resource + "/" + award.NeedCount);

			instance.SetFullTipText(award.Text, tipResult);
		}
    }

}
}
