/*
 * Keeps the camera aimed at lookAtMe. When changePosition is set, it stops its animation, plays
 * its audio and glides toward cameraPositions[currentPositionIndex] until close enough. MoveLeft
 * and MoveRight step that index with wraparound. A separate wolf sound object is switched on after
 * 50 seconds and kept off whenever its audio isn't playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainCamera : MonoBehaviour {
	public GameObject lookAtMe;
	public List<Transform> cameraPositions;
	public int currentPositionIndex;
	public bool changePosition = false;

	public GameObject wolfSound;
	private bool playSound = true;

	private void Start() {
		StartCoroutine("PlayWolf");
	}

	private void Update() {
		if (!wolfSound.audio.isPlaying) {
			wolfSound.SetActive(false);
		}

		transform.LookAt( lookAtMe.transform.position );

		if (changePosition) {
			if (animation.isPlaying) {
				animation.Stop();
			}

			if (playSound) {
				audio.Play();
			}

			if (!V3Equal(transform.position, cameraPositions[currentPositionIndex].position)) {
				playSound = false;
				// Each frame covers 3.5 × deltaTime of the remaining gap, about 6% at 60 fps, so
				// the motion eases in.
				transform.position = Vector3.Lerp(transform.position, cameraPositions[currentPositionIndex].position, 3.5f*Time.deltaTime);
			}
			else{
				changePosition = false;
			}
		}
	}

	private System.Collections.IEnumerator PlayWolf() {
		yield return new WaitForSeconds(50f);
		wolfSound.SetActive(true);
	}
	
	public bool V3Equal(Vector3 a, Vector3 b){
		// True when the squared distance is below 0.005, that is, within about 0.07 units.
		return Vector3.SqrMagnitude(a - b) < 0.005;
	}
	
	public void MoveLeft() {
		int prevIndex = this.currentPositionIndex-1;
		if (prevIndex < 0) {
			prevIndex = this.cameraPositions.Count-1;
		}
		
		this.currentPositionIndex = prevIndex;
		this.changePosition = true;
		this.playSound = true;

		Debug.Log("previous: "+prevIndex);
	}
	
	public void MoveRight() {
		int nextIndex = this.currentPositionIndex+1;
		if (nextIndex > this.cameraPositions.Count-1) {
			nextIndex = 0;
		}
		
		this.currentPositionIndex = nextIndex;
		this.changePosition = true;
		this.playSound = true;

		Debug.Log("next: "+nextIndex);
	}
}
