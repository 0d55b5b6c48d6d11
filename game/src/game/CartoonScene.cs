/*
 * Plays a captioned slide sequence: each string in Texts is translated and paired with the child
 * at the same index. It advances after SingleStringTime seconds or on a left mouse release. When
 * the texts run out, control passes to NextCartoon if one is set; otherwise it loads the scene
 * stored under the profile key "AfterCartooneScene".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game {
public class CartoonScene : MonoBehaviour {

    public float SingleStringTime = 10f;

    private string NextScene;

    /// <summary>
    /// Holds localization keys until Start replaces them in place with translated text; the object
    /// needs at least as many children as entries.
    /// </summary>
    public List<string> Texts;
    private readonly List<GameObject> scenes = new List<GameObject>();
    public CartoonScene NextCartoon;

    private Text outText;
    private int current_string;
    private float timer;

    private bool isNextSceneActive = false;

    private void Start() {

        NextScene = ProfileManager.GetString("AfterCartooneScene", "");
        TranslateStrings();

        // The caption Text is a sibling named "Text" under the parent, so chained cartoons can
        // share one caption.
        outText = transform.parent.Find("Text").GetComponent<Text>();
        for(int i = 0; i < Texts.Count; i++) {
            scenes.Add(transform.GetChild(i).gameObject);
            scenes[i].SetActive(false);
        }

        // With no texts, every child stays hidden and the first timeout or click goes straight to
        // ShowNextScene, because current_string becomes 1, which is not below a count of 0.
        if(Texts.Count <= 0) return;
        current_string = 0;
        outText.text = Texts[current_string];
        scenes[current_string].SetActive(true);
        timer = 0;
    }

    private void TranslateStrings() {
        for(int i = 0; i < Texts.Count; i++) {
            Texts[i] = TextReplaceController.GetTextByKey(Texts[i]);
        }
    }

    private void Update() {
        timer += Time.deltaTime;
        if(timer >= SingleStringTime || Input.GetMouseButtonUp(0))
            OpenNextScene();
    }

    public void ShowNextScene() {
        // The caption is cleared before the guards, so even a repeated call leaves it empty.
        outText.text = "";

        if(!gameObject.activeSelf) return;
        if(isNextSceneActive) return; //without this bug with doubleshow
        isNextSceneActive = true;

        // A chained cartoon is shown by activating it and deactivating this one; its own Start
        // then sets up its slides.
        if(NextCartoon) ShowNextCartoon();
        else SceneManager.Instance.MoveToScene(NextScene, false);
    }

    private void ShowNextCartoon() {
        if(!NextCartoon) return;

        NextCartoon.gameObject.SetActive(true);
        // Deactivating this object also stops its Update, so no more steps run here.
        gameObject.SetActive(false); 
    }

    public void OpenNextScene() {
        current_string++;

        if(current_string >= Texts.Count) {
            ShowNextScene();
            return;
        }

        scenes[current_string].SetActive(true);

        // Keeps the current and previous slides visible and hides the one two steps back; for
        // example, at step 3 slides 2 and 3 stay on and slide 1 is turned off.
        if(current_string >= 2) scenes[current_string - 2].SetActive(false);

        outText.text = Texts[current_string];
        // Resetting the timer gives every slide the full SingleStringTime, whether it was reached
        // by timeout or by click.
        timer = 0;
    }


}
}
