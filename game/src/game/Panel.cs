/*
 * Nested panel navigation. A panel with a Parent opens only while that parent is current. Opening
 * marks the parent as having an active child and disables its buttons; Close reverses both.
 * IsCurrent is true for an active panel with no open child, and only such a panel with a Parent
 * closes on Escape. Re-enabling a panel's buttons fires SetCustomButtonInteraction.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace game {
public class Panel : MonoBehaviour {

    public bool IsIgnoreEsc;
    public GameObject ButtonHolder;


    public bool IsCurrent { get { return gameObject.activeSelf && !_isChildActive; } }

    private bool _isChildActive;

    [HideInInspector]
    public UnityEvent SetCustomButtonInteraction = new UnityEvent();

	[SerializeField]
	private Panel Parent;
	
	private Button[] _selfButtons;
	
	private void Awake() {
		_isChildActive = false;
		
		// The buttons are collected once; GetComponentsInChildren skips inactive objects by
		// default, so buttons inactive at Awake are never toggled.
		_selfButtons = ButtonHolder ? ButtonHolder.GetComponentsInChildren<Button>() : gameObject.GetComponentsInChildren<Button>();
		if(_selfButtons == null) _selfButtons = new Button[0];
	}

	private void Update() {
		// A root panel without a Parent ignores Escape, as does any panel flagged IsIgnoreEsc.
		if(!Parent || !IsCurrent || IsIgnoreEsc) return;

		if(Input.GetKeyDown(KeyCode.Escape)) Close();
	}

	public void Open() {
		// A child cannot open over a parent that is hidden or already covered by another child.
		if(Parent && !Parent.IsCurrent) return;

		if(Parent) {
			Parent._isChildActive = true;
			Parent.SetSelfButtonInteraction(false);
		}

		SetSelfButtonInteraction(true);
		gameObject.SetActive(true);
	}

	public void Close() {
		// Close also does nothing on a root panel, so the bottom of the stack can only be hidden
		// directly.
		if(!IsCurrent || !Parent) return;

		gameObject.SetActive(false);
		SetSelfButtonInteraction(false);

		if(Parent) {
			Parent._isChildActive = false;
			Parent.SetSelfButtonInteraction(true);
			// The parent is also activated in case it was hidden, so closing a child always leaves
			// its parent visible.
			Parent.gameObject.SetActive(true);
		}
	}

    private void SetSelfButtonInteraction(bool isOn) {
        // A panel that has never been active has not run Awake yet, so Open on it would otherwise
        // find no button array.
        if(_selfButtons == null) Awake();

        foreach(Button button in _selfButtons) {
			if(button != null) button.interactable = isOn;
		}

		// Only enabling fires the event; disabling buttons never invokes it.
		if(isOn) SetCustomButtonInteraction.Invoke();
	}

}
}
