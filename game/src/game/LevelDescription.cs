using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class LevelDescription : MonoBehaviour
    {
        [SerializeField] private Text LevelName;
        [SerializeField] private Button PlayButton;
        [SerializeField] private Image[] TaskImages = new Image[0];

        private string levelScene;
        private string cartoonScene;

        private void Awake()
        {
            PlayButton.onClick.AddListener(Play);
        }

        public void Show(string _levelScene, string _cartoonScene)
        {
            levelScene = _levelScene;
            cartoonScene = _cartoonScene;

            // Drops the scene name's first six characters; the rest must be the level number or
            // int.Parse throws. For example, a six-letter prefix followed by "12" gives level 12.
            int level = int.Parse(levelScene.Remove(0, 6));
            LevelName.text = TextReplaceController.GetLevelName(level);

            LevelTask task = Resources.Load<LevelTask>("LevelDescriptions/LevelDescription_" + level);
            for (int i = 0; i < TaskImages.Length; i++)
            {
                // Image slots past the task's images are hidden. So are all slots when no
                // LevelTask resource exists for the level.
                bool isTask = task != null && task.Images != null && i < task.Images.Length;
                TaskImages[i].gameObject.SetActive(isTask);
                if (isTask)
                    TaskImages[i].sprite = task.Images[i];
            }

            GetComponent<Panel>().Open();
        }

        private void Play()
        {
            if (string.IsNullOrEmpty(cartoonScene))
            {
                SceneManager.Instance.MoveToScene(levelScene, false);
                return;
            }
            // The level scene is kept in the profile under this key, spelled as it is, before the
            // cartoon scene is loaded.
            ProfileManager.SetString("AfterCartooneScene", levelScene);
            SceneManager.Instance.MoveToScene(cartoonScene, false);
        }
    }
}
