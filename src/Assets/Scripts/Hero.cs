/*
 * Represents one combatant in a networked, turn-based card game. It holds health, concentration,
 * and the card and opponent picked for the coming turn, and it syncs each change to peers. Most
 * setters follow one pattern: a non-local hero sends an RPC to all peers, whose handler calls the
 * matching Local method, while a local hero calls the Local method directly. Update drives
 * per-frame upkeep: UI text, damage popups, class bonuses, regeneration, the aiming line, camera
 * placement and AI turns. The turn controller reads prepared and the turn-done flags and calls
 * StartTurn and EndTurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hero : MonoBehaviour {
	public string playerName;
	public HeroClass Class = HeroClass.None;
	public int element = 0;
	public int health = 0;
	public int concentration = 100;
	public bool dead = false;
	/// <summary>
	/// Stays 100 until a spawn index is assigned. Update waits for another value before placing the
	/// camera, and opponents are matched by this index.
	/// </summary>
	public int tcIndex = 100; // turn controller index
	public int skillWolfAttack= 0;
	public int skillDragonAttack = 0;
	public int skillWarriorAttack = 0;
	public GameController gc;
	public TextMesh healthText;
	public TextMesh concentrationText;
	public PlayCard turnCard; // card selected for this turn
	public List<PlayCard> mainCards;
	public string attackValue = string.Empty;
	public Hero turnOponent; // oponent for this attack item
	public GameObject activeEffect = null;
	public GameObject dropZone;

	public bool prepared = false;
	private bool defaultCam = false;
	private bool localTurnDone = false;
	private bool networkTurnDone = false;
	public bool classesInitialized = false;

	/// <summary>
	/// Captured in Start from the stage-set value. SetNetworkConcentrateLocal clamps to it, and
	/// regeneration and refills stop at it.
	/// </summary>
	public int defaultConcentration = 0;
	public bool concentratingRoutineRunning = false;

	/// <summary>
	/// Captured in Start; the Medic heal coroutine stops raising health at this value.
	/// </summary>
	public int defaultHealth;
	public bool healingRoutineRunning = false;

	public float reconResistance = 0f;

	public int coopTeamIndex = 0;
	private bool gotGuiName = false;

	/// <summary>
	/// After refillStaminaAfterTurns turning phases in a row without a card, up to this many
	/// concentration points are restored.
	/// </summary>
	private int staminaTurnRefill = 10;
	private int refillStaminaAfterTurns = 1;
	private int skippedTurns;

	public bool isBot; // is AI bot
	public bool isLocal = false; // only useful for bots
	/// <summary>
	/// Latch so UpdateRefill counts a turning phase once, not on every frame it lasts.
	/// </summary>
	private bool checkTurnSkip = true;

	public bool healthAndStaminaSet = false;
	public bool showAttack = false;

	public GameObject attackPrefab;

	// hero tooltip
	public bool tooltipDrawed = false;
	public string heroTooltipDescription = string.Empty;

	/// <summary>
	/// Defaults are captured before anything can change health or concentration. Registering in the
	/// turn controller's list lets other heroes find this one by tcIndex.
	/// </summary>
	private void Start() {
		// default values, to avoid issues when they are not set from stage, and user enters/exits multiple times
		defaultHealth = health;
		defaultConcentration = concentration;

		this.gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		this.gc.turnController.heroes.Add(this);

		// Only the owning, non-bot instance becomes the controller's player, which later gates the
		// aiming line, camera and mouse targeting.
		if (networkView.isMine && !isBot) {
			gc.player = this;
		}
	}

	public void UpdateHealthAndStamina() {
		// Runs once, as soon as both text meshes are assigned; later changes are written by the
		// Set...Local methods.
		if (!healthAndStaminaSet && healthText!=null && concentrationText!=null) {
			healthAndStaminaSet = true;
			healthText.text = this.health.ToString();
			concentrationText.text = this.concentration.ToString();
		}
	}

	public void ShowAttack(string attackStr) {
		showAttack = true;
		attackValue = attackStr;
	}

	/// <summary>
	/// Consumes one pending ShowAttack call and spawns a popup with a minus sign, so "12" shows as
	/// "-12". It then clears the value so the popup appears once. A spawned prefab lacking an
	/// AttackText component is destroyed.
	/// </summary>
	private void UnderAttack() {
		if (showAttack && attackValue!=string.Empty) {
			showAttack = false;
			GameObject atkPrefab = Instantiate(attackPrefab, this.gameObject.transform.position, Quaternion.identity) as GameObject;
			if (atkPrefab) {
				AttackText atkText = atkPrefab.GetComponent<AttackText>();
				if (atkText) {
					atkText.text = "-"+attackValue;
					atkText.start = true;
				}
				else {
					Destroy(atkPrefab);
				}
			}
			attackValue = string.Empty;
		}
	}

	private void Update() {
		if (!dead) {
			UpdateHealthAndStamina();

			UnderAttack();

			UpdateRefill();

			// there is a bug when, object spawned waaay too quick, gui get created before the gui object so it won't be visible
			// this is hardly fix but it should get its job done
			if (!gotGuiName && gameObject.transform.parent) {
				// Looks for a child named userName under the parent. The flag is set once that
				// child exists, even without a GuiUserName component, so the search stops.
				Transform userName = gameObject.transform.parent.transform.FindChild("userName");
				if (userName) {
					this.gotGuiName = true;
					GuiUserName guiUserName = userName.GetComponent<GuiUserName>();
					if (guiUserName) {
						guiUserName.SetMainHero(this);
					}
				}
			}

			// set unique hero class stuff here
			if (!classesInitialized && this.mainCards.Count > 0) {
				if (Class == HeroClass.Recon) {
					classesInitialized = true;
					reconResistance = 15f;
				}
				else if (Class == HeroClass.Assault && this.mainCards.Count > 0) {
					classesInitialized = true;
					// Assault adds 0.10 per same-race partner card; see SetAssaultClass.
					this.SetAssaultClass(mainCards, 0.10f);
				}
				else if (Class == HeroClass.Medic || Class == HeroClass.Support) {
					classesInitialized = true;
				}
			}
				
			// Regeneration runs only between turning phases on the owning peer. The coroutine is
			// started every frame, but its running flag makes extra starts return at once, giving
			// one point per 0.75 seconds.
			if (Class == HeroClass.Support && concentration<defaultConcentration && !gc.turnController.turning && !dead && networkView.isMine) {
				StartCoroutine("Concentrate");
			}
			else if (Class == HeroClass.Medic && health<defaultHealth && !gc.turnController.turning && !dead && networkView.isMine) {
				StartCoroutine("Heal");
			}

			// draw turn liner
			if (networkView.isMine && this.gc.player!=null && this.gc.player == this) {
				if (this.turnCard!=null && this.turnOponent!=null) {
					this.gc.liners[0].lineRenderer.enabled = true;
				}
				else {
					this.gc.liners[0].lineRenderer.enabled = false;
				}
			}

			// Runs once. When the index is assigned and the game is being played, the camera is
			// sent to the position whose index equals tcIndex.
			if (!defaultCam && tcIndex != 100 && gc!=null) {
				if (networkView.isMine || gc.player == this) {
					if (!isBot && gc.turnController.GameIsPlayed()) { // bots don't need the cam
						defaultCam = true;
						this.gc.mainCamera.currentPositionIndex = tcIndex;
						this.gc.mainCamera.changePosition = true;
					}
				}
			}

			// Only the peer running the bot drives its AI; the routine's flag prevents overlapping
			// runs.
			if (isBot && isLocal) {
				StartCoroutine("HandleAIRoutine");
			}
		}
		else {
			// A dead player's aiming line is hidden.
			if (gc.player == this) {
				gc.liners[0].lineRenderer.enabled = false;
			}
		}
	}

	public bool handleAIRoutine = false;
	/// <summary>
	/// Waits a random 2 to 10 seconds, then runs one AI step. The flag makes the per-frame starts
	/// from Update return at once while a step is pending.
	/// </summary>
	private IEnumerator HandleAIRoutine() {
		if (!handleAIRoutine) {
			handleAIRoutine = true;

			yield return new WaitForSeconds(Random.Range(2.0f, 10.0f));

			HandleAITurns();

			handleAIRoutine = false;
		}
	}

	/// <summary>
	/// Does nothing once prepared, while turning, or after the turn is marked done. Otherwise it
	/// picks a card if none is set, then, with a card set, picks an opponent. A Clerk card needs no
	/// opponent and marks the hero prepared at once.
	/// </summary>
	public void HandleAITurns() {
		if (!dead && GameIsPlayed() && !gc.turnController.turning && !prepared && !localTurnDone && !networkTurnDone) {
			if (this.turnCard == null && this.mainCards.Count > 0) {
				AIChooseCard();
			}

			if (this.turnCard != null && this.turnOponent == null && gc.turnController.heroes.Count > 0) {
				if (turnCard.race == PlayCard.cardRaces.Clerk) { // if race is witch, no oponent is needed
					SetPrepared(true);
				}
				else {
					AIChooseOponent();
				}
			}
		}
	}

	/// <summary>
	/// Candidates are living heroes other than this one. In horde mode the player is chosen.
	/// Otherwise, when selectedSPGridInt is 0, a random pick that lands on the player is redrawn up
	/// to 4 times on easy, 2 on normal, and never on other settings. Example: with three candidates
	/// on easy, the player stays the target with chance (1/3)^5, about 0.4%.
	/// </summary>
	private void AIChooseOponent() {
		Hero oponent = null;
		List<Hero> available = new List<Hero>();
		for (int i=0; i<gc.turnController.heroes.Count; i++) {
			if (gc.turnController.heroes[i]!=null && gc.turnController.heroes[i].tcIndex!=this.tcIndex && !gc.turnController.heroes[i].dead) { // do not attack self
				available.Add(gc.turnController.heroes[i]);
			}
		}

		if (available.Count > 0) {
			if (gc.turnController.nm.spMode == "horde") {
				oponent = gc.player;
			}
			else {
				oponent = available[Random.Range(0, available.Count)];

				if (this.gc.turnController.nm.menuController.selectedSPGridInt == 0) { // bot poeple can choose player as target
					int r = 0;
					if (this.gc.turnController.nm.menuController.selectedDifficulty == 0) { // easy mode
						r = 4;
					}
					else if (this.gc.turnController.nm.menuController.selectedDifficulty == 1) { // normal mode
						r = 2;
					}

					for (int i=0; i<r; i++) { // if randomly player is selected, we try repeat max r times
						if (oponent == this.gc.player) {
							oponent = available[Random.Range(0, available.Count)];
						}
						else {
							break;
						}
					}
				}
			}

			if (oponent) {
				SetTurnOponent( oponent ); // random hero
				SetPrepared(true);
			}
		}
	}

	/// <summary>
	/// Picks at random among cards whose cooldown isn't triggered and deducts that card's cost,
	/// which SetConcentrate clamps at 0. With no such card the hero is marked prepared without a
	/// card, and StartTurn ends the turn when called with no card.
	/// </summary>
	private void AIChooseCard() {
		List<PlayCard> freeCards = new List<PlayCard>();
		for (int i=0; i<mainCards.Count; i++) {
			if (!mainCards[i].coolDownTrigger) {
				freeCards.Add(mainCards[i]);
			}
		}

		if (freeCards.Count > 0) {
			int randIndex = Random.Range(0, freeCards.Count);
			SetTurnCard(freeCards[randIndex].deckIndex); // randomly choose a card
			SetConcentrate(concentration-freeCards[randIndex].cost);
		}
		else {
			SetPrepared(true);
		}
	}

	/// <summary>
	/// At the start of each turning phase, a hero without a card adds one skipped turn and a hero
	/// with one resets the count to zero. Once turning stops and the count reaches
	/// refillStaminaAfterTurns, concentration rises one point at a time, up to staminaTurnRefill
	/// points, capped at defaultConcentration. Example: default 100 and concentration 95 gives five
	/// steps.
	/// </summary>
	public void UpdateRefill() {
		if (gc.turnController.turning) {
			if (this.checkTurnSkip) {
				this.checkTurnSkip = false;
				if (this.turnCard == null) {
					this.skippedTurns ++;
				}
				else {
					this.skippedTurns = 0;
				}
			}
		}
		else {
			this.checkTurnSkip = true;
			if (this.skippedTurns == this.refillStaminaAfterTurns) {
				for (int i=0; i<this.staminaTurnRefill; i++) {
					if (this.concentration+1<=defaultConcentration) {
						this.SetConcentrate(this.concentration+1);
					}
					else {
						break;
					}
				}

				this.skippedTurns = 0;
			}
		}
	}

	// from list, increase damage between the same race witches
	public void SetAssaultClass(List<PlayCard> cards, float add) {
		// Every ordered pair of distinct entries with the same race calls AdjustAssault on the
		// first, so a card gets one call per same-race partner. With three cards of one race, each
		// gets two calls of add.
		for (int a=0; a<cards.Count; a++) {
			for (int b=0; b<cards.Count; b++) {
				if (cards[a] != cards[b] && cards[a].race == cards[b].race) {
					cards[a].AdjustAssault(add); // adjust from PlayCard Script
				}
			}
		}
	}

	public void SetNetworkIdentityLocal(bool network) {
		this.isLocal = network;
	}

	/// <summary>
	/// Floors at zero, since decreases can push the stored value below it.
	/// </summary>
	public float GetReconResistance() {
		return Mathf.Max(0.0f, reconResistance);
	}

	/// <summary>
	/// Ignored on peers that don't own this hero; the owner broadcasts unless the hero is local.
	/// </summary>
	public void AdjustReconResistance(float add) {
		if (networkView.isMine) {
			if (!isLocal) {
				networkView.RPC("AdjustReconResistanceRPC", RPCMode.All, add);
			}
			else {
				this.AdjustReconResistanceLocal(add);
			}
		}
	}

	[RPC]
	private void AdjustReconResistanceRPC(float add) {
		this.AdjustReconResistanceLocal(add);
	}

	public void AdjustReconResistanceLocal(float add) {
		reconResistance += add;
	}

	/// <summary>
	/// Same ownership rule as AdjustReconResistance, but subtracting.
	/// </summary>
	public void DecreaseReconResistance(float remove) {
		if (networkView.isMine) {
			if (!isLocal) {
				networkView.RPC("DecreaseReconResistanceRPC", RPCMode.All, remove);
			}
			else {
				this.DecreaseReconResistanceLocal(remove);
			}
		}
	}

	[RPC]
	private void DecreaseReconResistanceRPC(float remove) {
		this.DecreaseReconResistanceLocal(remove);
	}

	private void DecreaseReconResistanceLocal(float remove) {
		reconResistance -= remove;
	}

	/// <summary>
	/// Gives one point per 0.75 seconds. Conditions are rechecked after the wait, since the hero
	/// may have died or been refilled meanwhile.
	/// </summary>
	private IEnumerator Concentrate() { // for toughest witch of the deck
		if (!this.concentratingRoutineRunning) {
			this.concentratingRoutineRunning = true;
			yield return new WaitForSeconds(.750f);
			if (this.concentration < this.defaultConcentration && this.networkView.isMine && !dead) {
				this.SetConcentrate(this.concentration+1);
			}
			this.concentratingRoutineRunning = false;
		}
	}
	/// <summary>
	/// A non-local hero applies the value on every peer through the RPC; a local hero sets it only
	/// here.
	/// </summary>
	public void SetConcentrate(int newConcentration) {
		if (!isLocal) {
			this.networkView.RPC("SetNetworkConcentrateRPC", RPCMode.All, newConcentration);
		}
		else {
			this.SetNetworkConcentrateLocal(newConcentration);
		}
	}

	[RPC]
	private void SetNetworkConcentrateRPC(int newConcentration) {
		this.SetNetworkConcentrateLocal(newConcentration);
	}
	public void SetNetworkConcentrateLocal(int newConcentration) {
		// Clamps to the range 0 to defaultConcentration: with default 100, -5 gives 0 and 120
		// gives 100.
		this.concentration = Mathf.Min(defaultConcentration, Mathf.Max(newConcentration, 0));
		if (concentrationText) {
			this.concentrationText.text = this.concentration.ToString();
		}
	}

	/// <summary>
	/// Same rhythm and guards as Concentrate, applied to health.
	/// </summary>
	private IEnumerator Heal() {
		if (!this.healingRoutineRunning) {
			this.healingRoutineRunning = true;
			yield return new WaitForSeconds(.750f);
			if (this.health < this.defaultHealth && this.networkView.isMine && !dead) {
				this.SetHealth(this.health+1);
			}
			this.healingRoutineRunning = false;
		}
	}
	public void SetHealth(int newHealth) {
		if (!isLocal) {
			this.networkView.RPC("SetNetworkHealthRPC", RPCMode.All, newHealth);
		}
		else {
			this.SetNetworkHealthLocal(newHealth);
		}
	}
	
	[RPC]
	private void SetNetworkHealthRPC(int newHealth) {
		this.SetNetworkHealthLocal(newHealth);
	}
	/// <summary>
	/// Unlike concentration, health is stored as given, with no clamp.
	/// </summary>
	public void SetNetworkHealthLocal(int newHealth) {
		this.health = newHealth;
		if (healthText) {
			this.healthText.text = this.health.ToString();
		}
	}

	public void SetLocalTurnDone(bool newValue) {
		this.localTurnDone = newValue;
	}
	/// <summary>
	/// Passing false also raises cooledDown on each card with a running cooldown; that step runs
	/// only on the calling peer, whatever the RPC does.
	/// </summary>
	public void SetNetworkTurnDone(bool newValue) {
		if (!isLocal) {
			this.networkView.RPC("SetNetworkTurnDoneRPC", RPCMode.All, newValue);
		}
		else {
			this.networkTurnDone = newValue;
		}

		if (!newValue) {
			// add extra cooldown for every card 
			for (int i=0; i<mainCards.Count; i++) {
				if (mainCards[i].coolDown>0 && mainCards[i].coolDownTrigger) {
					mainCards[i].cooledDown++;
				}
			}
		}
	}

	[RPC]
	private void SetNetworkTurnDoneRPC(bool newValue) {
		this.networkTurnDone = newValue;
	}

	public bool GetLocalTurnDone() {
		return localTurnDone;
	}
	public bool GetNetworkTurnDone() {
		return networkTurnDone;
	}

	/// <summary>
	/// 100 clears the card. Any other value is sent only if it matches a card's deckIndex;
	/// otherwise nothing happens. The owner's non-bot instance also moves the aiming line's start
	/// to that card.
	/// </summary>
	public void SetTurnCard(int cardDeckIndex) {
		if (cardDeckIndex != 100) {
			for (int i=0; i<mainCards.Count; i++) {
				if (mainCards[i].deckIndex == cardDeckIndex) {
					if (networkView.isMine && !isBot) {
						gc.liners[0].start = mainCards[i].gameObject;
					}

					if (!isLocal) {
						networkView.RPC("SetTurnCardRPC", RPCMode.All, cardDeckIndex);
					}
					else {
						this.SetTurnCardLocal(cardDeckIndex);
					}
					break;
				}
			}
		}
		else {
			gc.liners[0].start = null;

			if (!isLocal) {
				networkView.RPC("SetTurnCardRPC", RPCMode.All, 100);
			}
			else {
				this.SetTurnCardLocal(100);
			}
		}
	}

	[RPC]
	private void SetTurnCardRPC(int cardDeckIndex) {
		this.SetTurnCardLocal(cardDeckIndex);
	}
	/// <summary>
	/// Resolves the index against this peer's mainCards. For bots and on non-owning peers, the
	/// card's prepareDrop is set to 1.
	/// </summary>
	public void SetTurnCardLocal(int cardDeckIndex) {
		if (cardDeckIndex == 100) {
			this.turnCard = null;
		}
		else {
			for (int i=0; i<mainCards.Count; i++) {
				if (mainCards[i].deckIndex == cardDeckIndex) {
					this.turnCard = mainCards[i];
					if (!networkView.isMine || isBot) { // executed for bots and non onwers
						turnCard.prepareDrop = 1;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sends the opponent as a tcIndex, which each peer resolves against its own hero list. Null is
	/// sent as 1000, which clears the opponent.
	/// </summary>
	public void SetTurnOponent(Hero heroOponent) {
		if (heroOponent!=null) {
			for (int i=0; i<gc.turnController.heroes.Count; i++) {
				if (gc.turnController.heroes[i]!=null && gc.turnController.heroes[i].tcIndex == heroOponent.tcIndex) {
					if (networkView.isMine && !isBot) {
						gc.liners[0].end = heroOponent.gameObject;
					}
					if (!isLocal) {
						networkView.RPC("SetTurnOponentRPC", RPCMode.All, heroOponent.tcIndex);
					}
					else {
						this.SetTurnOponentLocal(heroOponent.tcIndex);
					}
				}
			}
		}
		else {
			if (!isLocal) {
				networkView.RPC("SetTurnOponentRPC", RPCMode.All, 1000);
			}
			else {
				this.SetTurnOponentLocal(1000);
			}
		}
	}

	[RPC]
	private void SetTurnOponentRPC(int oponentTcIndex) {
		this.SetTurnOponentLocal(oponentTcIndex);
	}
	/// <summary>
	/// If several heroes share the index, the last one in the list wins. An unknown index leaves
	/// the current opponent unchanged.
	/// </summary>
	public void SetTurnOponentLocal(int oponentTcIndex) {
		if (oponentTcIndex == 1000) {
			this.turnOponent = null;
		}
		else {
			for (int i=0; i<gc.turnController.heroes.Count; i++) {
				if (gc.turnController.heroes[i] != null && gc.turnController.heroes[i].tcIndex == oponentTcIndex) {
					turnOponent = gc.turnController.heroes[i];
				}
			}
		}
	}

	/// <summary>
	/// These network setters always broadcast, whatever isLocal is; the Local variants below set
	/// the field only on this peer.
	/// </summary>
	public void SetPlayerName(string nPlayerName) {
		this.networkView.RPC("SetPlayerNameRPC", RPCMode.All, nPlayerName);
	}
	
	[RPC]
	private void SetPlayerNameRPC(string nPlayerName) {
		this.playerName = nPlayerName;
	}
	
	public void SetTcIndex(int spawnIndex) {
		this.networkView.RPC("SetTcIndexRPC", RPCMode.All, spawnIndex);
	}
	
	[RPC]
	private void SetTcIndexRPC(int spawnIndex) {
		this.tcIndex = spawnIndex;
	}

	public void SetTcIndexLocal(int spawnIndex) {
		this.tcIndex = spawnIndex;
	}
	
	public void SetPlayerNameLocal(string nPlayerName) {
		this.playerName = nPlayerName;
	}

	public void SetPlayerAIBotLocal(bool aiBot) {
		this.isBot = aiBot;
	}

	public void SetPlayerAIBot(bool aiBot) {
		this.networkView.RPC("SetPlayerAIBotRPC", RPCMode.All, aiBot);
	}
	
	[RPC]
	private void SetPlayerAIBotRPC(bool aiBot) {
		this.isBot = aiBot;
	}

	/// <summary>
	/// Records the card's position and puts it into turn phase 1; with no card, the turn ends
	/// immediately.
	/// </summary>
	public void StartTurn() {
		if (this.turnCard!=null && this.turnCard.gameObject.transform!=null) {
			this.turnCard.cardTurnPosition = this.turnCard.transform.position;
			turnCard.turnPhase = 1;
		}
		else { // if turn card just became empty, prematurely end turn and move to next
			this.EndTurn();
		}
	}

	/// <summary>
	/// The local flag is always set. Only the server or a local hero publishes the network flag and
	/// clears prepared.
	/// </summary>
	public void EndTurn() {
		SetLocalTurnDone(true);

		if (Network.isServer || isLocal) {
			this.SetNetworkTurnDone(true);
			if (!isLocal) {
				this.networkView.RPC("SetPreparedRPC", RPCMode.All, false);
			}
			else {
				this.SetPreparedLocal(false);
			}
		}
	}

	public void SetPrepared(bool newPrepared) {
		if (!isLocal) {
			this.networkView.RPC("SetPreparedRPC", RPCMode.All, newPrepared);
		}
		else {
			this.SetPreparedLocal(newPrepared);
		}
	}

	[RPC]
	private void SetPreparedRPC(bool newPrepared) {
		this.SetPreparedLocal(newPrepared);
	}

	private void SetPreparedLocal(bool newPrepared) {
		this.prepared = newPrepared;
	}
	
	/// <summary>
	/// Sets the fields only on this peer, with no RPC or UI update; Update then skips all upkeep
	/// for this hero.
	/// </summary>
	public void Die() {
		this.health = 0;
		this.dead = true;
	}

	public void SetCoopTeam(int teamIndex) {
		this.networkView.RPC("SetCoopTeamRPC", RPCMode.All, teamIndex);
	}

	[RPC]
	private void SetCoopTeamRPC(int teamIndex) {
		this.coopTeamIndex = teamIndex;
	}

	public enum HeroClass {
		None,
		Assault,
		Medic,
		Support,
		Recon
	};

	// ------- mouse events, single player mode
	private void OnMouseDown() {
		// A click targets this hero only while the player hasn't locked in and this hero is alive.
		// It works on any bot, or on a hero that is neither owned here nor local, but never on a
		// teammate in coop mode.
		if (!gc.player.prepared) {
			if (!networkView.isMine && !isLocal || isBot) {
				if (!this.dead) {
					if (gc.turnController.GetCoopMode() && gc.player.coopTeamIndex == this.coopTeamIndex) { // imposibil sa dea in aliat in coop mode
					}
					else {
						gc.player.SetTurnOponent(this);
					}
				}
			}
		}
	}

	private void OnMouseOver() {
		// remap witch (works only on the witch that is being dragged)
		PlayCard witch = this.gc.player.IsDraggingWitch();
		// Releasing the right button over this hero while a card is being right-dragged passes
		// this hero to that card's ChangeCoopHero.
		if (witch != null && Input.GetMouseButtonUp(1)) {
			witch.ChangeCoopHero(this);
		}
		DrawHeroTooltip();
	}

	private void OnMouseExit() {
		HideHeroTooltip();
	}

	/// <summary>
	/// Sets the text once per hover. If the camera is moving, the flag is set but no text is shown,
	/// so the tooltip stays blank until the mouse leaves and re-enters.
	/// </summary>
	private void DrawHeroTooltip() {
		if (!tooltipDrawed) {
			this.tooltipDrawed = true;
			if (this.gc!=null && this.gc.tooltip!=null && !this.gc.mainCamera.changePosition) {
				this.gc.tooltip.guiText.text = this.heroTooltipDescription;
			}
		}
	}

	private void HideHeroTooltip() {
		if (tooltipDrawed) {
			tooltipDrawed = false;
			if (this.gc!=null && this.gc.tooltip!=null) {
				this.gc.tooltip.guiText.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Returns the first such card in list order.
	/// </summary>
	public PlayCard IsDraggingWitch() { // returns a reference to the witch that's being dragged, if no witch is being dragged, return null
		for (int i=0; i<this.mainCards.Count; i++) {
			if (this.mainCards[i].checkRightDrag) {
				return this.mainCards[i];
			}
		}
		return null;
	}

	public bool GameIsPlayed() {
		return gc.turnController.GameIsPlayed();
	}
}
