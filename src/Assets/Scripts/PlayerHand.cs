// PlayerHand: a hero's place at the table; holds its hero and cards as children (userName, userNamePlaceHolder beside them).
using UnityEngine;

public class PlayerHand : MonoBehaviour {
	public int tcIndex = 100; // turn controller index of its hero

	private TurnController tc;

	private void Start() {
		this.tc = GameObject.FindWithTag("GameController").GetComponent<GameController>().turnController;
	}

	private void Update() {
		if (tcIndex != 100 && tc != null) {
			for (int i=0; i<tc.heroes.Count; i++) {
				Hero hero = tc.heroes[i];
				if (hero != null && hero.tcIndex == tcIndex) {
					if (hero.transform.parent != transform) {
						hero.transform.parent = transform;
					}
					for (int c=0; c<hero.mainCards.Count; c++) {
						if (hero.mainCards[c] != null && hero.mainCards[c].transform.parent != transform) {
							hero.mainCards[c].transform.parent = transform;
						}
					}
				}
			}
		}
	}

	public void SetTcIndex(int index) {
		this.networkView.RPC("SetTcIndexRPC", RPCMode.AllBuffered, index);
	}

	[RPC]
	private void SetTcIndexRPC(int index) {
		this.SetTcIndexLocal(index);
	}

	public void SetTcIndexLocal(int index) {
		this.tcIndex = index;
	}
}
