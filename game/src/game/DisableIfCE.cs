/*
 * Deactivates its GameObject on Awake when GameController.isCollectorMode is set, so the object
 * appears only outside collector mode.
 */
using UnityEngine;

namespace game {
public class DisableIfCE : MonoBehaviour {

    private void Awake() {
        if(GameController.isCollectorMode) gameObject.SetActive(false);
    }

}
}
