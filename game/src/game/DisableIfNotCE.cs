/*
 * Deactivates its GameObject on Awake unless GameController.isCollectorMode is set, so the object
 * appears only in collector mode.
 */
using UnityEngine;

namespace game {
public class DisableIfNotCE : MonoBehaviour {

    private void Awake() {
        if(!GameController.isCollectorMode) gameObject.SetActive(false);
    }

}
}
