/*
 * Clicking this object's collider sends its stored hero details to the deck controller's info tab.
 */
using UnityEngine;

public class DeckChooseHero : MonoBehaviour {
	public DeckController dc;
	public string deckIdentity;
	public string heroName;

	public string heroClass;
	public string heroElement;
	public string heroDesc;

	void OnMouseDown()
	{
		dc.SetHeroInfoTab(deckIdentity, heroName, heroClass, heroElement, heroDesc);
	}	
}
