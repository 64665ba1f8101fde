/*
 * Shows or hides this object's badge dot by enabling or disabling its Image; SetMode picks show or
 * hide from a bool.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class NotificationPoint : MonoBehaviour {

	private Image image;

	void Awake() {
		image = GetComponent<Image>();
	}

	public void ShowNotification() {
		// Fetches the Image lazily so calls made before Awake runs, such as on an inactive object,
		// still work.
		if(image == null) {
			image = GetComponent<Image>();
		}

		image.enabled = true;
	}

	public void HideNotification() {
		if(image == null) {
			image = GetComponent<Image>();
		}

		image.enabled = false;
	}

	public void SetMode(bool mode) {
		if(mode) {
			ShowNotification();
		} else {
			HideNotification();
		}
	}
}
