/*
 * In-game menu panel that stops game time while it is enabled and turns its button names into
 * scene loads. ShowSimplePanel fills a confirmation sub-panel with a localized title and header
 * for a scene name, then binds the yes button to load that scene.
 */
using UnityEngine.UI;
using UnityEngine;

namespace game {
public class InGameMenu : Panel {

    public void ShowSimplePanel(string scene_name) {
        Transform simple_panel = transform.Find("simple_panel");

        // The localization keys are built from the scene name, e.g. "MapScene" reads
        // "MapScene_title" and "MapScene_header".
        simple_panel.Find("title").GetComponent<Text>().text = TextReplaceController.GetTextByKey(scene_name + "_title");
        simple_panel.Find("PanelSmall").Find("Header").GetComponent<Text>().text = TextReplaceController.GetTextByKey(scene_name + "_header");

        simple_panel.GetComponent<Panel>().Open();
        // Old listeners are removed first, so the yes button loads only the scene from the latest
        // call and not every scene shown before.
        simple_panel.Find("yes_button").GetComponent<Button>().onClick.RemoveAllListeners();
        simple_panel.Find("yes_button").GetComponent<Button>().onClick.AddListener(() => MoveToScene(scene_name));
    }

    public void MoveToScene(string button_name) {
        // Every exit through this menu sets the scene that follows a cartoon to MapScene.
        ProfileManager.SetString("AfterCartooneScene", "MapScene");

        // "continue_button" goes to the map, "Restart" reloads the active scene by name, and any
        // other value is used directly as a scene name.
        if(button_name == "continue_button") 
            SceneManager.Instance.MoveToScene("MapScene", false);
        else if(button_name == "Restart") 
            SceneManager.Instance.MoveToScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, false);
        else {
            SceneManager.Instance.MoveToScene(button_name, false);
        }
    }

    private void OnEnable() {
        // A timeScale of 0 stops everything driven by scaled time while the menu is up; OnDisable
        // sets it back to 1, not to any earlier value.
        Time.timeScale = 0;
    }

    private void OnDisable() {
        Time.timeScale = 1;
    }

}
}
