/*
 * Clicking this object toggles the storm on the linked WindController.
 */
using UnityEngine;

public class EnvEffect : MonoBehaviour {

	public WindController windController;

	void OnMouseDown() {
		windController.SwitchStorm();
	}
}
