// WindController: switches the storm on and off (EnvEffect calls it when the storm object is clicked).
using UnityEngine;

public class WindController : MonoBehaviour {

	public GameObject storm;

	public void SwitchStorm() {
		storm.SetActive(!storm.activeSelf);
	}
}
