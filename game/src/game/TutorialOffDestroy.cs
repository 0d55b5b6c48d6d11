/*
 * Destroys its GameObject at Start when the common isShowHint property is 0.
 */
using UnityEngine;

namespace game
{
    public class TutorialOffDestroy : MonoBehaviour {
        void Start () {
            if (ProfileManager.GetCommonProperty("isShowHint") == 0)
                Destroy(gameObject);
        }
    }
}
