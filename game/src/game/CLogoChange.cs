/*
 * On Start, loads Logos/logo.png from StreamingAssets through CommonIncludes.LoadNewSprite,
 * passing the Image's current sprite, and resizes the Image to the new sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class CLogoChange : MonoBehaviour {

	private void Start() {
		LoadLogoSprite();
	}


	private void LoadLogoSprite() {
		string filename = Application.streamingAssetsPath + "/Logos/logo.png";
		Image image = GetComponent<Image>();

		image.sprite = CommonIncludes.LoadNewSprite(filename, image.sprite, 100f, false);
		image.SetNativeSize();
	}

}
}
