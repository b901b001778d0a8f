/*
 * Shows this object's renderer only while the mouse pointer is over it.
 */
using UnityEngine;

public class HeroSelect : MonoBehaviour {
	public Hero mainHero;

	private void Start() {
		renderer.enabled = false;
	}

	private void OnMouseOver() {
		renderer.enabled = true;
	}
	
	private void OnMouseExit() {
		renderer.enabled = false;
	}
}
