/*
 * Disabled on Awake. Once enabled, a left click on its GUITexture removes the reserved card at
 * index and disables the script again.
 */
using UnityEngine;

public class CleanSlot : MonoBehaviour {
	public int index;
	public DeckController dc;	

	void Awake()
	{
		enabled = false;
	}

	// Update is called once per frame
	void Update () {
		if(this.gameObject.GetComponent<GUITexture>().HitTest(Input.mousePosition))
		{
			if(Input.GetMouseButtonDown(0))
			{
				dc.reservedCards.RemoveAt(index);
				this.enabled = false;
			}
		}
	}
}
