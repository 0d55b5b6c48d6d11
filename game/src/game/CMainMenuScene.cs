/*
 * Switches the main menu between its menu and map views through the Animator's IsMenu flag. On
 * Start, a positive GameController.CurrentMenuNumber opens the map panel and jumps straight to the
 * InMap state.
 */
using UnityEngine;

namespace game {
public class CMainMenuScene : MonoBehaviour {

	private Animator animator;

	public void QuitGame() { Application.Quit(); }

	private void Awake() {
		// Panel fires this event whenever its buttons are re-enabled, so each time the main menu
		// panel becomes interactive again the Animator goes back to the menu view.
		transform.Find("MainMenuPanel").GetComponent<Panel>().SetCustomButtonInteraction.AddListener(MoveToMenuScene);
		animator = GetComponent<Animator>();		
	}

	private void Start() {
        if(GameController.CurrentMenuNumber <= 0) return;

		transform.Find("MapPanel").GetComponent<Panel>().Open();

		animator.SetBool("IsMenu", false);
		animator.Play("InMap");
	}

	//вызвать этот метод из аниматора
	public void MoveToMapSceneStandart() { MoveToMapScene(); }

	public void MoveToMapScene() {
		animator.SetBool("IsMenu", false);
	}

	public void MoveToMenuScene() {
		animator.SetBool("IsMenu", true);
	}

}
}
