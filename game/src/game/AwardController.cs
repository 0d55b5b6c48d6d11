/*
 * Tracks per-level counts of award resources. At the end of a level it adds them to profile
 * totals, shows a sliding panel for each award whose threshold is newly crossed, and saves the
 * profile. Award data loads from Resources only in collector mode; otherwise Achievments stays
 * null and AddResults and SetResults return at once. Counts reset on each scene load, and panels
 * are queued so each waits for the previous one's show time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace game
{
	public struct Award
	{
		public string Key;
		public string Resource;
		public int NeedCount;
		public Sprite Image;
		public string Text;

		public Award(AwardItem item)
		{
			Key = item.Key;
			Resource = item.Resource;
			NeedCount = item.NeedCount;
			Image = item.Image;
            Text = TextReplaceController.GetTextByKey(item.Key);
		}
		public bool IsComplete(int value)
		{
			return NeedCount <= value;
		}
		/// <summary>
		/// True only when this change crosses the threshold, e.g. with NeedCount 10, 8 to 12 is
		/// true but 10 to 12 is false.
		/// </summary>
		public bool IsComplited(int oldValue, int newValue)
		{
			return oldValue < NeedCount && NeedCount <= newValue;
		}
	}

	public class AwardController : MonoBehaviour
	{
		static List<Award> Achievments;

		private Dictionary<string, int> LevelAwards = new Dictionary<string, int>();

		private RectTransform achievmentPanel;

        public static AwardController Instance { get; private set; }

        public IEnumerable<Award> GetAllAchievments()
        {
            return Achievments;
        }

        private void Awake()
		{
            Instance = this;
            // The object survives scene loads, and Instance points to the last one awakened.
            DontDestroyOnLoad(this);
			if (!GameController.isCollectorMode)
				return;
                Achievments = new List<Award>();
                foreach (var a in Resources.LoadAll<AwardItem>("Awards"))
                    Achievments.Add(new Award(a));
                ResetLevelAwards();
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
                // Also called directly for the active scene, so its counts and panel are set up
                // too.
                OnLevelFinishedLoading(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), LoadSceneMode.Single);
            
		}

		private void ResetLevelAwards()
		{
			LevelAwards.Clear();
			foreach (var ach in Achievments)
				LevelAwards[ach.Resource] = 0;
		}

		public void AddResults()
		{
			if (Achievments == null)
				return;
			// AddAllAchievments must run first, so LevelAwards holds profile total plus level
			// count when the check compares it with the saved value.
			AddAllAchievments();
			SetResults();
		}

        public void SetResults()
        {
            if (Achievments == null)
                return;
            CheckAllAchievments();
            SetAllAchievments();
        }

		private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			ResetLevelAwards();
			StartCoroutine(FindAchievmentPanel());
			lastStartTime = Time.unscaledTime;
		}

		private IEnumerator FindAchievmentPanel()
		{
			Achivment ach = null;
			// Tries for up to 10 frames; if no panel is found, achievmentPanel keeps its previous
			// value.
			for (int i = 0; i < 10; i++)
			{
				ach = GameObject.Find("AchievmentPanel")?.GetComponent<Achivment>();
				if (ach)
				{
					achievmentPanel = ach.GetComponent<RectTransform>();
					yield break;
				}
				yield return null;
			}
		}

		private StringBuilder StringBuilder = new StringBuilder();

		public void AddProgress(Sprite res)
		{
			// The key is the part after the first underscore, e.g. a sprite named icon_gold counts
			// for gold; names without one are ignored.
			if (!res.name.Contains("_"))
				return;
			string name = res.name.Split('_')[1];
			AddProgress(name, 1);
		}

		public void AddProgress(string _name, int _count = 1)
		{
			// Unknown keys are ignored, so only resources of loaded awards are counted.
			if (!LevelAwards.ContainsKey(_name))
				return;
			LevelAwards[_name] += _count;
		}

		void AddAllAchievments()
		{
			foreach (var inlevelKey in LevelAwards.Keys.ToArray())
			{
				int profileCount = ProfileManager.GetProperty(inlevelKey);
				LevelAwards[inlevelKey] += profileCount;
			}
		}

		void CheckAllAchievments()
		{
			for (int i = 0; i < Achievments.Count; i++)
			{
				var achiev = Achievments[i];
				int oldValue = ProfileManager.GetProperty(achiev.Resource);
				if (achiev.IsComplited(oldValue, LevelAwards[achiev.Resource]))
					ShowPanel(achiev);
			}
		}

		void SetAllAchievments()
		{
			foreach (var inlevelKey in LevelAwards)
			{
				// Zero counts are not written to the profile.
				if (inlevelKey.Value != 0)
					ProfileManager.SetProperty(inlevelKey.Key, inlevelKey.Value);
			}
			ProfileManager.SaveProfile();
		}

		float showTime = 3;
		float lastStartTime = 0;
		void ShowPanel(Award achiev)
		{
			// waitTime is the time left in the previous panel's slot, negative if free. For
			// example, two awards at time 10 with lastStartTime 0 wait none and 3.05 s.
			float waitTime = lastStartTime - Time.unscaledTime;
			lastStartTime = Mathf.Max(lastStartTime, Time.unscaledTime) + showTime + 0.05f;
			StartCoroutine(MovePanel(achiev, waitTime));
		}

		private IEnumerator MovePanel(Award achiev, float waitTime)
		{
			if (waitTime > 0)
				yield return new WaitForSecondsRealtime(waitTime);
			var panel = achievmentPanel;
			// Rise, hold and fall each take a third of showTime, using unscaled time so the panel
			// moves even with timeScale at 0.
			float timePart = showTime / 3;
			// Children are found by index: child 0 holds the image and child 3 the text.
			panel.GetChild(0).GetComponent<Image>().sprite = achiev.Image;
			panel.GetChild(3).GetComponent<Text>().text = achiev.Text;
			Vector2 minVector = new Vector2(0, panel.anchoredPosition.y);
			Vector2 maxVector = minVector + new Vector2(0, panel.sizeDelta.y);
			float t = 0;
			while (t < timePart)
			{
				panel.anchoredPosition = Vector2.Lerp(minVector, maxVector, t / timePart);
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			panel.anchoredPosition = maxVector;
			yield return new WaitForSecondsRealtime(timePart);
			t = Time.unscaledDeltaTime;
			while (t < timePart)
			{
				panel.anchoredPosition = Vector2.Lerp(maxVector, minVector, t / timePart);
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			panel.anchoredPosition = minVector;
		}
	}
}
