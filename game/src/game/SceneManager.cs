/*
 * Scene loader kept alive across scenes as a singleton; a second instance destroys its own object.
 * MoveToScene either loads at once or switches to LoadingScene and stores the target in
 * next_scene. That staged path then uses StartLoading to begin a paused async load,
 * GetLoadProgress to poll it and ActivateScene to let it finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

namespace game
{
	public class SceneManager : MonoBehaviour {
		public static SceneManager Instance;
		public string next_scene = "";
	    private AsyncOperation async;

        private void Awake()
		{
			if (Instance == null)
			{
				DontDestroyOnLoad(gameObject);
				Instance = this;
				string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				// A game started directly in a level scene takes its number from the scene name,
				// so "Level_12" gives 12.
				if (scene.Contains("evel"))
				{
					GameController.CurrentLevelNumber = int.Parse(scene.Split(new[] { '_' })[1]);
				}
			}
			else if (Instance != this) 
			{
				Destroy (gameObject);
			}
		}

		public void MoveToScene(string _name, bool _immediately)
		{
            // "MapScene" is an alias for the main menu, opened at a menu number derived from the
            // current level: level 27 gives 3. Opening the main menu by name resets the number to
            // 0.
            if (_name == "MapScene")
            {
                _name = "MainMenuScene";
                GameController.CurrentMenuNumber = GameController.CurrentLevelNumber / 10 + 1;
            }
            else if (_name == "MainMenuScene")
			{
				GameController.CurrentMenuNumber = 0;
			}

            if (_immediately)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(_name);
                next_scene = "";
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
                next_scene = _name;
				if(_name.Contains("evel"))
				{
					// Removing the first six characters from "level_27" leaves 27.
					GameController.CurrentLevelNumber = int.Parse(_name.Remove(0, 6));
				}
			}
		}

        public void StartLoading()
        {
            if (next_scene != "")
                StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            Debug.Log("LOAD " + next_scene);
            async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(next_scene);
            async.allowSceneActivation = false;
            yield return async;
        }

        public float GetLoadProgress()
        {
            // Returns -1 before any load has started. While activation is held back, Unity keeps
            // progress below 1, stopping at 0.9.
            if (async == null)
                return -1f;

            if (async.isDone)
                return 1f;
            else
                return async.progress;
        }

        public void ActivateScene()
        {
            async.allowSceneActivation = true;
        }
    }
}
