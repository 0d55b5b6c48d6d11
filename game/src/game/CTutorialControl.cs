/*
 * Advances a chain of tutorial hints headed by the first CTutorialHint child. ShowNextHint only
 * queues a request, and Update spends queued requests on FirstHint.GoNextHint until one is
 * refused, keeping the rest for later frames. The canvas sorting order rises to 2 while the
 * interface panel is current.
 */
using UnityEngine;
using UnityEngine.UI;
using game;

namespace game
{
    public class CTutorialControl : MonoBehaviour {

        UnityEngine.Canvas _canvas;
        Panel InterfacePanel;
        CTutorialHint FirstHint;
        int ActivateNextHint = 0;


        public bool isPanelTutorial { get; set; }

        void OnValidate()
        {
            gameObject.GetComponent<Canvas>().worldCamera = GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
        }


        void Awake()
        {
            FirstHint = GetComponentInChildren<CTutorialHint>();
        }


        void Start()
        {
            if (ProfileManager.GetCommonProperty("isShowHint") == 0)
            {
                FirstHint.SetChainParent();
                // With hints turned off, a large negative counter keeps later ShowNextHint calls
                // from ever making the count positive.
                ActivateNextHint = int.MinValue / 2;
                transform.GetChild(0).gameObject.SetActive(false);
            }

            _canvas = gameObject.GetComponent<Canvas>();
            InterfacePanel = LevelController.Instance.transform.Find("InterfacePanel").GetComponent<Panel>();
        }

        void Update ()
        {
            _canvas.sortingOrder = InterfacePanel.IsCurrent ? 2 : 0;

            while (ActivateNextHint > 0)
            {
                if (!FirstHint.GoNextHint())
                    break;

                ActivateNextHint -= 1;
            }
        }

        public void ShowNextHint()
        {
            ActivateNextHint += 1;
        }
    }
}
