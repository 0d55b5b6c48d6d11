/*
 * Shows a fill bar while the next scene loads, then switches to it. Start resets the time scale
 * and runs Load. Load asks the scene manager to begin loading and grows the bar each frame at a
 * rate derived from the reported progress. It calls ActivateScene only after the bar is full.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace game
{
    public class CLoadingScene : MonoBehaviour
    {
        public float max_timer = 3;

        private float amountSpeed = 1;

        public Image progress;
        public Sprite HeroineSprite;
        public Image Photo;
        public Text Name;
        public Text QuoteText;
        void Start()
        {
            bool _isLevel = SceneManager.Instance.next_scene.Contains("evel");
            Time.timeScale = 1;
            StartCoroutine(Load(_isLevel));
        }
        IEnumerator Load(bool isLevel)
        {
            progress.transform.GetChild(0).gameObject.SetActive(false);

            SceneManager.Instance.StartLoading();
            // Back-dating the start by 0.2 s keeps the first division away from a near-zero
            // elapsed time.
            float startTime = Time.time - 0.2f;
            progress.fillAmount = 0;
            while (progress.fillAmount < 1)
            {
                yield return null;
                // The rate is the average progress per second so far; for example, 0.5 progress
                // after 2 s gives 0.25 per second.
                amountSpeed = SceneManager.Instance.GetLoadProgress() / (Time.time - startTime);
                progress.fillAmount += amountSpeed * Time.deltaTime;
            }
            progress.fillAmount = 1;


            if (isLevel)
            {
                progress.transform.GetChild(0).gameObject.SetActive(true);
            }

            SceneManager.Instance.ActivateScene();
        }
    }
}
