/*
 * Shows one achievement entry. ParentStart must run first: it caches an Image and shows the award
 * sprite greyed. SetFullTipText then fills the "text" and "result" labels and turns the image
 * white when the award is done. The mouse handlers change the tint only on entries that are not
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class Achivment : MonoBehaviour {

    private readonly Color startAlphaColor = new Color(0f, 0f, 0f, 0.15686275f);
    private readonly Color shadowColor = new Color(0.6f, 0.6f, 0.6f);

	private Image self;

	public void ParentStart(Sprite mainSprite) {
		// Index 1 takes the second Image in GetComponentsInChildren order, so the prefab needs at
		// least two Images.
		self = gameObject.GetComponentsInChildren<Image>()[1];
		self.sprite = mainSprite;
		self.SetNativeSize();
		self.color = shadowColor;
	}

	internal void SetFullTipText(string tipText, string tipResult) {
		FindTextAndFill("text", tipText);
		FindTextAndFill("result", tipResult);
		// An empty result string means the award is complete, and white then serves as the
		// completed marker that MouseOver and MouseExit check before changing the tint.
		if(string.IsNullOrEmpty(tipResult)) self.color = Color.white;
	}

	private void FindTextAndFill(string textName, string text) {
		Transform t = transform.Find(textName);
		// A missing child or a missing Text component is skipped silently, so the prefab may leave
		// out either label.
		if(!t) return;

		Text textComponent = t.GetComponent<Text>();
		if(!textComponent) return;

		textComponent.text = text;
	}

	public void MouseOver() {
		if(self.color == Color.white) return;
		
		self.color = startAlphaColor;
	}

	public void MouseExit() {
		if(self.color == Color.white) return;
		self.color = shadowColor;
	}

}
}
