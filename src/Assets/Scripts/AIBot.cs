/*
 * Gives a computer opponent a hero, up to five cards, and starting health and stamina that depend
 * on its difficulty level, then passes them to the deck controller to build its deck. Both steps
 * are one-shot triggers checked in Update: setting setupBot picks the stats, hero and cards, and
 * setting drawDeck sends them. Within one frame setup runs before the draw, so setting both at
 * once draws with the new picks. The level filters cards by race, and GetCard never adds a card
 * that is already chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIBot : MonoBehaviour 
{
	public enum AILevel
	{
		Easy,
		Normal,
		Hard
	}

	public AILevel level;
	public bool randomizeHero = true;
	public bool randomizeCards = true;
	public string botName = string.Empty;

	public bool setupBot;
	public List<GameObject> heroesPrefabs;
	public List<GameObject> cardsPrefabs;
	public int tcIndex;
	public int heroInitHealth;
	public int heroInitStamina;
	public GameObject mainHeroPrefab;
	public List<GameObject> mainCardsPrefabs;

	// Drawing Deck
	public DeckController deckController;
	public bool drawDeck;
	public bool deckDrawed;
	public bool networkPlay;

	void Start()
	{
		// Falls back to a scene object named DeckController; if none is found, the deck is never
		// drawn.
		if(deckController == null)
		{
			GameObject go = GameObject.Find("DeckController");
			if(go)
			{
				deckController = go.GetComponent<DeckController>();
			}
		}
	}

	void Update()
	{
		if(setupBot)
		{
			// Cleared first so each trigger runs setup only once.
			setupBot = false;

			// Stats come from the level alone, so any inspector values for health and stamina are
			// overwritten.
			SetHeroHealth();

			SetHeroStamina();

			if(randomizeHero || mainHeroPrefab == null)
			{				
				GetHero();
			}

			// Preset cards are kept unless randomizeCards is on or none were given; with
			// randomizeCards on, new cards are added to the preset ones until there are five.
			if(randomizeCards || mainCardsPrefabs.Count == 0)
			{				
				GetCards();
			}
		}

		if(drawDeck)
		{
			if(!deckDrawed && deckController)
			{
				// Set before the call so the deck is drawn only once, even while drawDeck stays
				// true.
				deckDrawed = true;
				deckController.DrawDeckSP(mainHeroPrefab, mainCardsPrefabs, botName, tcIndex, true, heroInitHealth, heroInitStamina, networkPlay);
			}
		}
	}

	void GetHero()
	{
		if(heroesPrefabs != null && heroesPrefabs.Count > 0)
		{
			mainHeroPrefab = heroesPrefabs[Random.Range(0, heroesPrefabs.Count)];
		}
	}

	void GetCards()
	{
		if(cardsPrefabs != null && cardsPrefabs.Count > 0)
		{
			// Keeps picking until five cards are held or no pool card passes both filters, so a
			// pool with only three eligible cards ends with three.
			while((mainCardsPrefabs == null || mainCardsPrefabs.Count < 5) && cardsPrefabs.Exists(card => CardAllowedByLevel(card) && CardAllowedByPresence(card)))
			{
				GetCard();
			}
		}
	}

	void GetCard()
	{
		// A rejected pick adds nothing, and the loop in GetCards tries again.
		GameObject card = cardsPrefabs[Random.Range(0, cardsPrefabs.Count)];
		if(CardAllowedByLevel(card) && CardAllowedByPresence(card))
		{
			mainCardsPrefabs.Add(card);
		}		
	}

	/// <summary>
	/// Easy bans the Clerk and Monster races, Normal bans Clerk, and Hard allows all; a prefab
	/// without PlayCard is never allowed.
	/// </summary>
	bool CardAllowedByLevel(GameObject card)
	{ 
		PlayCard pCard = card.GetComponent<PlayCard>();
		if(pCard)
		{
			if(level == AILevel.Easy)
			{
				if(pCard.race == PlayCard.cardRaces.Clerk || pCard.race == PlayCard.cardRaces.Monster)
				{
					return false;
				}
			}

			if(level == AILevel.Normal)
			{
				if(pCard.race == PlayCard.cardRaces.Clerk)
				{
					return false;
				}
			}

			return true;
		}

		return false;
	}

	bool CardAllowedByPresence(GameObject card)
	{
		if(mainCardsPrefabs.Contains(card))
		{
			return false;
		}

		return true;
	}

	void SetHeroHealth()
	{
		if(level == AILevel.Easy)
		{
			heroInitHealth = 200;	
		}

		if(level == AILevel.Normal)
		{
			heroInitHealth = 500;	
		}

		if(level == AILevel.Hard)
		{
			heroInitHealth = 1000;	
		}
	}

	void SetHeroStamina()
	{
		if(level == AILevel.Easy)
		{
			heroInitStamina = 50;	
		}

		if(level == AILevel.Normal)
		{
			heroInitStamina = 85;	
		}

		if(level == AILevel.Hard)
		{
			heroInitStamina = 100;	
		}
	}
}
