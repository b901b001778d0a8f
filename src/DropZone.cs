/*
 * Flags a PlayCard as over a drop zone while its collider is inside this trigger and records the
 * zone position on entry; the flag changes only when this zone's network view is owned here or the
 * card's hero is local.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter(Collider other) {
		
		PlayCard _pcard = other.gameObject.GetComponent<PlayCard>();
		
		if(_pcard != null){
			
			if(this.networkView.isMine || _pcard.mainHero.isLocal){
				_pcard.dropZoneThrow = true;
				_pcard.defaultDropZonePosition = this.gameObject.transform.position;
			}
		}
		
	}
	
	void OnTriggerExit(Collider other) {
		
		PlayCard _pcard = other.gameObject.GetComponent<PlayCard>();
		
		if(_pcard != null){
			
			if(this.networkView.isMine || _pcard.mainHero.isLocal){
				_pcard.dropZoneThrow = false;
			}
		}
		
	}
}
