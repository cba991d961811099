/*
 * Hides its own game object when the assigned button reports a click.
 */
using UnityEngine;

public class DisableOnButton : MonoBehaviour {
	
	public Button button;
	
	private void Start() {
		
		if (button != null) {
			button.ButtonClicked += OnButtonClicked;
		}
	}
	
	private void OnButtonClicked() {
		gameObject.SetActive(false);
	}

}
