/*
 * Runs the deck-building screen and spawns players' hands on the table. The player picks a hero
 * through SetHeroInfoTab and the button in DrawInfoHero, which sets choosedHero and drawCards.
 * DrawCards then shows a scrollable card grid. A click there opens the panel in DrawInfoCard,
 * whose Add button appends the card texture to reservedCards, and Update copies that list into the
 * slot textures each frame. Saved decks live in PlayerPrefs under dhero_ keys: EditDeck reads them
 * back into reservedCards, while DrawSPDeck, DrawDeck and DrawDeckSP instantiate a hand prefab
 * with its hero and cards at a spawn point, either locally or over the network.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckController : MonoBehaviour {

	public MenuController menuController;

	// project resolution
	public float originalWidth = 1280.0f;
	public float originalHeight = 720.0f;

	private Vector3 scale;
	private Matrix4x4 svMat;

	// heroes
	public GameObject GUIHeroes;
	public Texture[] heroesTextures = new Texture[4];
	public Texture[] heroesElementTextures = new Texture[4];

	// cards
	public bool drawCards;
	/// <summary>
	/// Read with the same 1-based index as cards by GetCardInfoName and GetCardInfoText, so entry n
	/// here describes texture n in cards.
	/// </summary>
	public List<PlayCard> playCards;
	public Texture[] cards;

	public string choosedHero = "";

	/// <summary>
	/// Textures of the cards picked for the deck, in pick order; DrawInfoCard and DrawCard refuse
	/// duplicates and stop adding at maxCards.
	/// </summary>
	public List<Texture> reservedCards;
	/// <summary>
	/// Deck size; also how many slots Update manages and how many stored card keys DrawSPDeck,
	/// DrawDeck and EditDeck read.
	/// </summary>
	public int maxCards = 5;

	public GameObject testprefab;

	public NetworkManager networkController;

	public GameController gameController;

	/// <summary>
	/// Set by EditDeck to the dhero_ key of the deck being edited and cleared by Reset.
	/// </summary>
	public string editingDeckKey = ""; // if is NOT empty, we edit deck

	// menu size and position
	public float menuZeroX;
	public float menuAreaWidth;
	public float menuAreaHeight;

	public float menuMiddleX;
	public float menuMiddleY;
	
	public GameObject heroInfoTab;
	public TextMesh heroInfoName;
	public TextMesh heroInfoClass;
	public TextMesh heroInfoElement;
	public TextMesh heroInfoDesc;

	public GUITexture deckChoosedHero;
	public GUITexture deckChoosedHeroElement;

	public GUITexture[] reservedCardsSlots = new GUITexture[5];

	// scroll stuff
	public Vector2 scrollPosition;
	public GUIStyle scrollStyle;
	/// <summary>
	/// 1-based index into cards of the card whose info panel is open; 0 means no panel, which is
	/// why InfoCard stores i + 1.
	/// </summary>
	public int drawCardInfoIndex;

	/// <summary>
	/// Deck identity set by SetHeroInfoTab; while non-empty, DrawInfoHero shows the choose button.
	/// </summary>
	public string drawHeroInfo = ""; // tell what hero draw

	void Update() {

		// The menu uses the screen to the right of its first 30 percent: at 1280x720, menuZeroX is
		// 384, the area is 896 wide and menuMiddleX is 832.
		menuZeroX = Screen.width * 0.3f;
		menuAreaWidth = Screen.width - menuZeroX;
		menuAreaHeight = Screen.height;
		
		menuMiddleX = menuZeroX + menuAreaWidth / 2;
		menuMiddleY = menuAreaHeight / 2;

		// if have cards holds texture
		if(reservedCards.Count > 0){
			// Slot i shows the i-th reserved card and gets its CleanSlot script enabled; with 3
			// reserved cards and maxCards 5, slots 0 to 2 are filled here and slots 3 and 4 are
			// emptied by the next loop.
			for(int i = 0; i < reservedCards.Count; i++){
				// Unassigned slots are skipped.
				if(reservedCardsSlots[i]){
					reservedCardsSlots[i].texture = reservedCards[i];
					// enable clean slot script
					reservedCardsSlots[i].gameObject.transform.GetComponent<CleanSlot>().enabled = true;
				}
			}
		}
		if(reservedCards.Count < maxCards){
			for(int i = reservedCards.Count; i < maxCards; i++){
				if(reservedCardsSlots[i]){
					reservedCardsSlots[i].texture = null;
					// disable clean slot script
					reservedCardsSlots[i].gameObject.transform.GetComponent<CleanSlot>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any deck 1 to PlayerDecks has a non-empty hero name under
	/// dhero_&lt;n&gt;; missing keys read as an empty string, so a count of 0 or only empty entries
	/// gives false.
	/// </summary>
	public bool HaveDeck(){

		string deckIdentity;
		int deckIndex;

		if(PlayerPrefs.GetInt("PlayerDecks") > 0){
			for(int i = 1; i <= PlayerPrefs.GetInt("PlayerDecks"); i++){
				deckIndex = i;
				deckIdentity = PlayerPrefs.GetString("dhero_" + deckIndex.ToString());
				if(deckIdentity != string.Empty){
					return true;
				}

			}
		}

		return false;
	}

	/// <summary>
	/// Returns the builder to its starting state: a new empty reservedCards list, no chosen hero,
	/// grid and edit mode off, and the chosen-hero visuals hidden.
	/// </summary>
	public void Reset() {
		reservedCards = new List<Texture>();
		choosedHero = string.Empty;
		drawCards = false;
		editingDeckKey = string.Empty;

		deckChoosedHero.gameObject.SetActive(false);
		deckChoosedHeroElement.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the hero selection objects; DrawInfoHero hides them again once a hero is chosen.
	/// </summary>
	public void DrawHeroes(){
		GUIHeroes.SetActive(true);
	}

	/// <summary>
	/// Uses GUI and GUILayout calls, so it only works when called during an OnGUI pass. It first
	/// shows the chosen hero's portrait and element texture, picked by fixed index for the four
	/// hero names, then lays the cards out in a scroll view four per row.
	/// </summary>
	public void DrawCards() {

		// A name matching none of the four leaves the previous textures in place.
		if(choosedHero == "erghar"){
			deckChoosedHero.texture = heroesTextures[0];
			deckChoosedHeroElement.texture = heroesElementTextures[0];	
		}

		if(choosedHero == "therius"){
			deckChoosedHero.texture = heroesTextures[1];
			deckChoosedHeroElement.texture = heroesElementTextures[1];	
		}

		if(choosedHero == "rothal"){
			deckChoosedHero.texture = heroesTextures[2];
			deckChoosedHeroElement.texture = heroesElementTextures[2];
		}

		if(choosedHero == "arkvahl"){
			deckChoosedHero.texture = heroesTextures[3];
			deckChoosedHeroElement.texture = heroesElementTextures[3];
		}

		deckChoosedHero.gameObject.SetActive(true);
		deckChoosedHeroElement.gameObject.SetActive(true);
		// Cards styles
		GUIStyle label = GUI.skin.label; // Potions and Cards
		label.alignment = TextAnchor.MiddleCenter;

		float ratio = Screen.width / originalWidth;

		int cols = 4;

		float width = 200 * ratio;
		float height = 250 * ratio;
		float HMargin = 10 * ratio;

		// cols / 2 is integer division. At 1920 wide the ratio is 1.5, cards are 300 by 375 with a
		// 15 margin and menuMiddleX is 1248, so startPosX = 1248 - 2*15 - 2*300 = 618.
		float startPosX = menuMiddleX - Mathf.Floor(cols/2) * HMargin - cols/2 * width;

		// The scrollable content is 4.5 card heights tall.
		float contentHeight = height * 4.5f;

		GUI.skin.verticalScrollbar.fixedWidth = Screen.width * 0.03f;
		GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * 0.03f;
		// The view covers the lower half of the screen minus 10 pixels and is 850 scaled pixels
		// wide; scrollPosition is kept in a field so the scroll survives between frames.
		scrollPosition = GUI.BeginScrollView(new Rect(startPosX, Screen.height / 2, 850 * ratio, Screen.height/2 - 10), scrollPosition, new Rect(0,0, width * cols, contentHeight));

		GUILayout.BeginHorizontal(scrollStyle);
		GUILayout.EndHorizontal();

		int _col = 0;
		int _row = 1;

		float drawOffsetX = width + HMargin;

		// A row opens when _col is 0 and closes after the fourth button; with 10 cards the rows
		// hold 4, 4 and 2, and the last row is closed after the loop because _col ends at 2.
		for(int i = 0; i < cards.Length; i++){
			if(_col == 0){
				GUILayout.BeginHorizontal(scrollStyle);
			}

			// Only a left-button click opens the info panel, through InfoCard's 1-based index.
			if(GUILayout.Button(cards[i], label, GUILayout.Width(width), GUILayout.Height(height)) && Event.current.button == 0){
				InfoCard(i);
			}

			if(_col == cols-1){
				GUILayout.EndHorizontal();
				_col = 0;
				_row++;
			}
			else{
				_col++;
			}
		}

		if(_col != 0){
			GUILayout.EndHorizontal();
		}

		GUI.EndScrollView();	
	}

	private void DrawInfoCard(){
		// The guard keeps cards[drawCardInfoIndex - 1] in range and draws nothing when no card is
		// selected.
		if(drawCardInfoIndex != 0 && cards.Length >= drawCardInfoIndex){
			// Cards styles
			GUIStyle label = GUI.skin.label; // Potions and Cards
			label.alignment = TextAnchor.MiddleCenter;

			float ratio = Screen.width / originalWidth;

			// cardInfo styles
			GUIStyle cardNameStyle = new GUIStyle(label);
			cardNameStyle.alignment = TextAnchor.MiddleLeft;
			// Integer arithmetic scales the font: ratio 1.5 gives 24 * 150 / 100 = 36, and ratio
			// 0.75 gives 18.
			cardNameStyle.fontSize = 24 * (int)(ratio * 100) / 100;

			GUIStyle cardInfoStyle = new GUIStyle(scrollStyle);
			cardInfoStyle.wordWrap = true;
			cardInfoStyle.normal.textColor = Color.white;
			cardInfoStyle.alignment = TextAnchor.MiddleLeft;
			cardInfoStyle.fontSize = 22 * (int)(ratio * 100) / 100;

			// button style
			GUIStyle btnStyle = GUI.skin.button;
			// GUI.skin.button is shared, so this font size applies to every later skin button too.
			btnStyle.fontSize = 30 * (int)(ratio * 100) / 100;

			// Centres the 900-wide panel in the menu area: at 1280 wide it starts at 384 + (448 -
			// 450) = 382.
			float startPosX = Screen.width * 0.3f + ((Screen.width - Screen.width * 0.3f)/2 - 450 * ratio);
			float startPosY = Screen.height/2 - 190 * ratio;

			GUILayout.BeginArea(new Rect(startPosX, startPosY, 900*ratio, 500*ratio), scrollStyle);
			GUILayout.BeginHorizontal(scrollStyle);

			// separate this area to two areas
			GUILayout.BeginHorizontal(scrollStyle);

			GUILayout.BeginVertical();

			// The card image is drawn as a button only for its look; the click result is ignored.
			GUILayout.Button(cards[drawCardInfoIndex-1], cardNameStyle, GUILayout.Width(290*ratio), GUILayout.Height(360*ratio));

			GUILayout.EndVertical();

			GUILayout.BeginVertical();

			// Draw card name
			GUILayout.Label(GetCardInfoName(drawCardInfoIndex), cardNameStyle);
			GUILayout.Space(5*ratio);

			// Draw card info
			GUILayout.Label(GetCardInfoText(drawCardInfoIndex), cardInfoStyle);

			GUILayout.Space(5*ratio);

			GUILayout.BeginHorizontal();

			if(GUILayout.Button("Close", btnStyle)){
				drawCardInfoIndex = 0;
			}

			// Counts how often the shown card is already reserved; any match hides Add, so the
			// deck never holds the same texture twice.
			int _skipCards = 0;
			for(int i = 0; i < reservedCards.Count; i++){
				if(drawCardInfoIndex != 0 && reservedCards[i] == cards[drawCardInfoIndex - 1]){
					_skipCards++;
				}
			}

			// Add also needs a free slot; adding closes the panel by resetting the index to 0.
			if(_skipCards < 1 && reservedCards.Count < maxCards){
				if(GUILayout.Button("Add", btnStyle)){
					reservedCards.Add(cards[drawCardInfoIndex - 1]);
					drawCardInfoIndex = 0;
				}
			}

			GUILayout.EndHorizontal();

			GUILayout.EndHorizontal();

			GUILayout.EndVertical();

			GUILayout.EndHorizontal();

			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// While a hero's info tab is open, draws a bottom-centred button sized by menuController.
	/// Clicking it commits drawHeroInfo as choosedHero, switches to the card grid and clears
	/// drawHeroInfo, so the button disappears.
	/// </summary>
	private void DrawInfoHero(){
		if(drawHeroInfo != string.Empty){
			float ratio = Screen.width / originalWidth;

			// button style
			GUIStyle btnStyle = GUI.skin.button;
			btnStyle.fontSize = 30 * (int)(ratio * 100) / 100;

			// button
			if(GUI.Button(new Rect(Screen.width/2f - menuController.buttonWidth/2f, Screen.height - menuController.buttonHeight - 10,
			                       menuController.buttonWidth, menuController.buttonHeight), "Choose Him", btnStyle)) {
				HideHeroInfoTab();
				choosedHero = drawHeroInfo;
				drawCards = true;
				GUIHeroes.SetActive(false);
				drawHeroInfo = string.Empty;
			}
		}
	}

	/// <summary>
	/// Returns the name of the card at the 1-based index, or an empty string when the index is past
	/// playCards or the entry is missing.
	/// </summary>
	private string GetCardInfoName(int cardIndex){
		string text = string.Empty;

		if(playCards.Count >= cardIndex && playCards[cardIndex-1]){
			PlayCard card = playCards[cardIndex-1];
			text = card.cardName;
		}

		return text;
	}

	/// <summary>
	/// Builds rich-text card info: four bold stat lines, then a description chosen by race. For
	/// Clerk cards a spell line is also chosen by element 1 to 4; any other element adds no spell
	/// line. The result is empty when the index is out of range or the entry is missing.
	/// </summary>
	private string GetCardInfoText(int cardIndex){
		string text = string.Empty;
		
		if(playCards.Count >= cardIndex && playCards[cardIndex-1]){
			PlayCard card = playCards[cardIndex-1];
			text = "<b>" + card.hitpointPower.ToString() + " - attack power</b>\n";
			text += "<b>" + card.defencePower.ToString() + " - defence power</b>\n";
			text += "<b>" + card.coolDown.ToString() + " - turns cooldown</b>\n";
			text += "<b>" + card.cost.ToString() + " - stamina cost</b>\n";

			if(card.race == PlayCard.cardRaces.Clerk){

				if(card.element == 1){
					text += "\n<b>Special:</b> active recon spell\n";
				}else
				if(card.element == 2){
					text += "\n<b>Special:</b> active stamina refill spell\n";
				}else
				if(card.element == 3){
					text += "\n<b>Special:</b> active assault spell\n";
				}else
				if(card.element == 4){
					text += "\n<b>Special:</b> active healing spell\n";
				}

				text += "\nNo stamina cost, high defence with active spell and with a low cooldowns.\n";
			}else
			if(card.race == 1){
				text += "\nWolves are very effective in assault hero hand or with combination with FireWitch. Low stamina cost and no cooldown is advantage against dragons.";
			}else
			if(card.race == PlayCard.cardRaces.Monster){
				text += "\nDragons - strongest cards in attack. But no defence and high stamina cost with cooldowns. It is good to have at least one in deck.";
			}else
			if(card.race == 3){
				text += "\nWarriors are good balance between dragons and wolves. They have same amount on attack and same amount of defence.";
			}

		}

		return text;
	}

	/// <summary>
	/// Stores the grid index plus one so that 0 stays free to mean no panel.
	/// </summary>
	private void InfoCard(int card){
		drawCardInfoIndex = card + 1;
	}

	/// <summary>
	/// Appends the texture to reservedCards only when no info panel is open, the deck has room and
	/// the texture isn't already reserved.
	/// </summary>
	private void DrawCard(Texture card){

		// not showing card infomation
		if(drawCardInfoIndex == 0 && reservedCards.Count < maxCards){

			int _skipCards = 0;

			for(int i = 0; i < reservedCards.Count; i++){
				if(reservedCards[i] == card){
					_skipCards++;
				}
			}

			// add card
			if(_skipCards < 1){
				reservedCards.Add(card);
			}

		}

	}

	/// <summary>
	/// Both panels are drawn on every GUI pass; each method draws nothing while its state field is
	/// 0 or empty.
	/// </summary>
	void OnGUI() {
		// info windows draw
		DrawInfoCard();
		DrawInfoHero();
	}



	/// <summary>
	/// Spawns a hand at spawnObject[spawnIndex] with the given hero and card prefabs, through
	/// Network.Instantiate in group 0 when networkPlay is set and plain Instantiate otherwise. The
	/// hero goes to the hand's place_hero child and card c to place_card(c+1), so card 0 lands on
	/// place_card1 with deck index 0. Network play uses the non-Local setters; local play uses the
	/// Local ones and writes health and concentration directly before UpdateHealthAndStamina. A
	/// bot's cards are turned off. Each step runs only if the previous object and its component
	/// exist.
	/// </summary>
	public void DrawDeckSP(GameObject hero, List<GameObject> cards, string playerName, int spawnIndex, bool aiBot, int health, int stamina, bool networkPlay){

		// draw playerHand
		GameObject deck = null;
		if(networkPlay){
			deck = Network.Instantiate(testprefab, networkController.spawnObject[spawnIndex].position, networkController.spawnObject[spawnIndex].rotation, 0) as GameObject;
		}else{
			deck = Instantiate(testprefab, networkController.spawnObject[spawnIndex].position, networkController.spawnObject[spawnIndex].rotation) as GameObject;
		}

		PlayerHand handScript = null;
		if(deck){
			handScript = deck.GetComponent<PlayerHand>();
		}
		
		if(deck != null && handScript != null){
			if(networkPlay){
				handScript.SetTcIndex(spawnIndex);
			}else{
				handScript.SetTcIndexLocal(spawnIndex);
			}

			GameObject heroObject = null;
			if(!networkPlay){
				heroObject = Instantiate(hero, deck.transform.FindChild("place_hero").position, deck.transform.FindChild("place_hero").rotation) as GameObject;
			}else{
				heroObject = Network.Instantiate(hero, deck.transform.FindChild("place_hero").position, deck.transform.FindChild("place_hero").rotation, 0) as GameObject;
			}

			Hero heroScript = null;
			if(heroObject){
				heroScript = heroObject.GetComponent<Hero>();
			}

			if(heroObject != null && heroScript != null){
				// The hero is marked local only when the game is not networked.
				heroScript.SetNetworkIdentityLocal(!networkPlay);

				if(networkPlay){
					heroScript.SetTcIndex(spawnIndex);
					heroScript.SetPlayerName(playerName);
					heroScript.SetPlayerAIBot(aiBot);

					heroScript.SetHealth(health);
					heroScript.SetConcentrate(stamina);
				}else{
					heroScript.SetTcIndexLocal(spawnIndex);
					heroScript.SetPlayerNameLocal(playerName);
					heroScript.SetPlayerAIBotLocal(aiBot);

					heroScript.health = health;
					heroScript.concentration = stamina;

					heroScript.UpdateHealthAndStamina();
				}

				for(int c = 0; c < cards.Count; c++){
					GameObject card = null;
					if(!networkPlay){
						card = Instantiate(cards[c], deck.transform.FindChild("place_card" + (c+1).ToString()).position, deck.transform.FindChild("place_card" + (c+1).ToString()).rotation) as GameObject;
					}else{
						card = Network.Instantiate(cards[c], deck.transform.FindChild("place_card" + (c+1).ToString()).position, deck.transform.FindChild("place_card" + (c+1).ToString()).rotation, 0) as GameObject;
					}

					PlayCard cardScript = null;
					if(card){
						cardScript = card.GetComponent<PlayCard>();
					}
					
					if(card != null && cardScript != null){
						if(networkPlay){
							cardScript.SetTcIndex(spawnIndex);
							cardScript.SetDeckIndex(c);
						}else{
							cardScript.SetTcIndexLocal(spawnIndex);
							cardScript.SetDeckIndexLocal(c);
						}

						if(aiBot){
							cardScript.TurnOffCard();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a local hand from a saved deck. The stored hero name picks a Resources/Heroes prefab:
	/// erghar gives HeroWolfAir, rothal gives HeroWolfFire, therius gives HeroWolfEarth, and any
	/// other value, empty included, gives HeroWolfWater.
	/// </summary>
	public void DrawSPDeck(string identity, int spawnIndex){
		string heroName = PlayerPrefs.GetString("dhero_" + identity);
		
		string spawnHeroName = (heroName == "erghar" ? "HeroWolfAir" :
		                        heroName == "rothal" ? "HeroWolfFire" :
		                        heroName == "therius" ? "HeroWolfEarth" : "HeroWolfWater");
		
		// draw playerHand
		GameObject deck = Instantiate(testprefab, networkController.spawnObject[spawnIndex].position, networkController.spawnObject[spawnIndex].rotation) as GameObject;
		
		PlayerHand handScript = deck.GetComponent<PlayerHand>();
		
		if(deck != null && handScript != null){
			handScript.SetTcIndexLocal(spawnIndex);
			
			GameObject hero = Instantiate(Resources.Load("Heroes/" + spawnHeroName),
			                deck.transform.FindChild("place_hero").position,
			                deck.transform.FindChild("place_hero").rotation) as GameObject;
			
			Hero heroScript = hero.GetComponent<Hero>();
			
			if(hero != null && heroScript != null){
				
				// Registers this hero as GameController.player, which its OnGUI uses for the
				// end-turn button and help text.
				gameController.player = heroScript;
				heroScript.SetNetworkIdentityLocal(true);
				heroScript.SetTcIndexLocal(spawnIndex);
				heroScript.SetPlayerNameLocal(PlayerPrefs.GetString("profile_name", string.Empty));
				
				for(int i = 0; i < maxCards; i++){
					// Reads keys dhero_<identity>_c0 to _c(maxCards-1) and drops the first eight
					// characters to get the Cards/ resource name; a stored value shorter than
					// eight characters makes Substring throw.
					string cardName = PlayerPrefs.GetString("dhero_" + identity + "_c" + i).Substring(8);
					
					GameObject card = Instantiate(Resources.Load("Cards/" + cardName),
					                              deck.transform.FindChild("place_card" + (i+1).ToString()).position,
					                              deck.transform.FindChild("place_card" + (i+1).ToString()).rotation) as GameObject;
					
					PlayCard cardScript = card.GetComponent<PlayCard>();
					
					if(card != null && cardScript != null){
						cardScript.SetTcIndexLocal(spawnIndex);
						cardScript.SetDeckIndexLocal(i);
						cardScript.TurnOnCard();
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Networked counterpart of DrawSPDeck, with the same hero mapping and card keys. Every object
	/// goes through Network.Instantiate in group 0, the non-Local setters are used, and
	/// GameController.player is not set.
	/// </summary>
	public void DrawDeck(string identity, int spawnIndex){
		string heroName = PlayerPrefs.GetString("dhero_" + identity);
		
		string spawnHeroName = (heroName == "erghar" ? "HeroWolfAir" :
		                        heroName == "rothal" ? "HeroWolfFire" :
		                        heroName == "therius" ? "HeroWolfEarth" : "HeroWolfWater");
		
		// draw playerHand
		GameObject deck = Network.Instantiate(testprefab, networkController.spawnObject[spawnIndex].position, networkController.spawnObject[spawnIndex].rotation, 0) as GameObject;
		
		PlayerHand handScript = deck.GetComponent<PlayerHand>();
		
		if(deck != null && handScript != null){
			handScript.SetTcIndex(spawnIndex);
			
			GameObject heroObject = Network.Instantiate(Resources.Load("Heroes/" + spawnHeroName), deck.transform.FindChild("place_hero").position, deck.transform.FindChild("place_hero").rotation, 0) as GameObject;
			
			Hero heroScript = heroObject.GetComponent<Hero>();
			
			if(heroObject != null && heroScript != null){
				heroScript.SetTcIndex(spawnIndex);
				heroScript.SetPlayerName(PlayerPrefs.GetString("profile_name", string.Empty));
				
				for(int i = 0; i < maxCards; i++){

					string cardName = PlayerPrefs.GetString("dhero_" + identity + "_c" + i).Substring(8);

					GameObject card = Network.Instantiate(Resources.Load("Cards/" + cardName),
					                                      deck.transform.FindChild("place_card" + (i+1).ToString()).position,
					                                      deck.transform.FindChild("place_card" + (i+1).ToString()).rotation, 0) as GameObject;
					
					PlayCard cardScript = card.GetComponent<PlayCard>();
					
					if(card != null && cardScript != null){
						cardScript.SetTcIndex(spawnIndex);
						cardScript.SetDeckIndex(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads a saved deck for editing. Each stored card value is matched against the names of the
	/// cards textures, and matches are appended to reservedCards in slot order; values with no
	/// match are skipped. The list isn't cleared first, so Reset is what gives an empty start.
	/// </summary>
	public void EditDeck(string identity, string deckName){

		for(int i = 0; i < maxCards; i++){
			string card = PlayerPrefs.GetString("dhero_" + identity + "_c" + i);
			
			for(int j = 0; j < cards.Length; j++){
				if(card == cards[j].name){
					reservedCards.Add(cards[j]);
					break;
				}
			}
		}

		// Stores the deck's key, names the hero whose portrait DrawCards shows, and switches to
		// the card grid.
		editingDeckKey = "dhero_" + identity;
		choosedHero = deckName;
		drawCards = true;

	}

	/// <summary>
	/// Empties the four text meshes before hiding the tab, so reopening it never shows the previous
	/// hero's text.
	/// </summary>
	public void HideHeroInfoTab() {
		heroInfoName.text = "";
		heroInfoClass.text = "";
		heroInfoElement.text = "";
		heroInfoDesc.text = "";
		heroInfoTab.SetActive(false);
	}

	/// <summary>
	/// Fills and shows the hero tab and stores deckIdentity in drawHeroInfo, which makes
	/// DrawInfoHero draw the choose button.
	/// </summary>
	public void SetHeroInfoTab(string deckIdentity, string heroName, string heroClass, string heroElement, string heroDesc){
		heroInfoTab.SetActive(true);
		heroInfoName.text = heroName;
		heroInfoClass.text = heroClass;
		heroInfoElement.text = heroElement;
		heroInfoDesc.text = heroDesc;
		drawHeroInfo = deckIdentity;
	}
}
