/*
 * Makes random turn choices for one hero: a living opponent to target and a card that is not
 * cooling down, each passed to the hero's turn setters.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiController : MonoBehaviour {	

	public Hero mainHero;
	public PlayCard[] mainCards;

	public List<Hero> oponents;

	public void ChooseOponent()
	{
		if(oponents.Count > 0)
		{
			for(int i = 0; i < oponents.Count; i++)
			{
				if(oponents[i] != null && oponents[i].dead)
				{
					oponents.RemoveAt(i);
					// Steps back after a removal so the element that moved into slot i is still
					// checked.
					i--;
				}
			}
			if(oponents.Count > 0)
			{
				mainHero.SetTurnOponent(oponents[Random.Range(0, oponents.Count)]);
			}
			else
			{
				Debug.Log("End game");
			}
		}
		else
		{
			Debug.Log("No oponents in AiController");
		}
	}

	public void ChooseCard()
	{
		if(mainCards.Length > 0)
		{
			List<PlayCard> freeCards = new List<PlayCard>();
			for(int i = 0; i < mainCards.Length; i++)
			{
				// If every card is cooling down, no card is chosen this turn.
				if(!mainCards[i].coolDownTrigger)
				{
					freeCards.Add(mainCards[i]);
				}
			}
			if(freeCards.Count > 0)
			{
				mainHero.SetTurnCard(freeCards[Random.Range(0, freeCards.Count)].deckIndex);
			}
		}
		else
		{
			Debug.Log("No cards in AiController");
		}
	}

	
}
