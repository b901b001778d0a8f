/*
 * Runs the turn loop of a card battle in single-player, skirmish and co-op modes, and draws the
 * match GUI. Each frame, Update drops destroyed heroes and checks whether the match has ended. It
 * then waits until every living hero is prepared or the turn timer runs out, starts the turn on
 * all heroes, and once all of them report done, applies damage from each hero's card to its chosen
 * opponent. In networked modes only the server runs this loop, and it pushes turning, timer,
 * health and concentration changes to every peer through buffered RPCs; single-player calls the
 * matching Local methods directly. OnGUI reads the flags these paths set (drawResultScreen,
 * nextHordeConfirm, drawLostPlayerGUI) to show result, wave and disconnect panels plus the two
 * team bars, and uses Time.timeScale 0 as a pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurnController : MonoBehaviour {
	
	public GameController gc;
	public NetworkManager nm;
	public List<Hero> heroes;
	/// <summary>
	/// Counts down in whole seconds while heroes prepare; Awake saves the inspector value as the
	/// amount the timer is reset to after each resolved turn.
	/// </summary>
	public int turnTimer = 10;
	/// <summary>
	/// The timer label stays blank above this value; with 10 and 5 it is empty for 10 to 6 and
	/// shows 5 down to 0.
	/// </summary>
	public int showTimerFrom = 5;
	/// <summary>
	/// True from turn start until damage is resolved; while set, Update neither starts another turn
	/// nor runs the countdown.
	/// </summary>
	public bool turning;
	public GUIText timerText;
	
	int defaultTimerValue;
	
	bool allPrepared;
	/// <summary>
	/// Keeps TurnCountDown, which Update starts every waiting frame, to one tick per second.
	/// </summary>
	bool turnTimerRoutineRunning;
	
	/// <summary>
	/// coopMode only filters opponent picks in DrawPlayerGUI; coopStart, skirmishStart and spStart
	/// select which game loop Update runs.
	/// </summary>
	bool coopMode;
	bool coopStart;
	bool skirmishStart;
	public bool spStart;
	
	public GUIStyle greenLabel;
	public GUIStyle redLabel;
	public GUIStyle orangeLabel;
	public GUIStyle heading;
	
	public bool nextHordeConfirm;
	
	public bool drawLostPlayerGUI;
	
	public enum GameResult{None, Win, Loose, Draw};
	public GameResult gameResult;
	public bool drawResultScreen;

	/// <summary>
	/// Recounted every frame in Update; team A is the local player's co-op team, team B every other
	/// hero.
	/// </summary>
	int aliveHeroes;
	int aliveHeroesTeamA;
	int aliveHeroesTeamB;

	Texture2D greenTex;
	Texture2D redTex;
	
	/// <summary>
	/// Stores the starting timer before any countdown changes it and clears the label, so timerText
	/// must be assigned.
	/// </summary>
	void Awake(){
		defaultTimerValue = turnTimer;
		timerText.text = string.Empty;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(heroes.Count > 0){
			// Removing while walking forward needs z-- so the element that shifts into slot z is
			// also checked.
			for(int z = 0; z < heroes.Count; z++){
				if(heroes[z] == null){
					heroes.RemoveAt(z);
					z--;
				}
			}
			aliveHeroes = heroes.Count;
			aliveHeroesTeamA = 0;
			aliveHeroesTeamB = 0;
			// Dead heroes are subtracted only on the server and only between turns, so a hero
			// killed during resolution still counts until turning is cleared.
			if(GetSkirmishStart() && Network.isServer && !turning){
				for(int z = 0; z < heroes.Count; z++){
				if(heroes[z] != null && heroes[z].dead == true){
						aliveHeroes -= 1;
					}
				}
			}
			
			// Only living heroes are counted; a null entry is skipped rather than counted on
			// either team.
			if(GetCoopStart() && Network.isServer){
				for(int z = 0; z < heroes.Count; z++){
					
					if(heroes[z] == null){ continue; }
					
					if(gc.player.coopTeamIndex == heroes[z].coopTeamIndex){
						if(heroes[z].dead == false){
							aliveHeroesTeamA += 1;
						}
					}else{
						if(heroes[z].dead == false){
							aliveHeroesTeamB += 1;
						}
					}
				}
			}
			
			// Skirmish ends when at most one hero is alive; the count is sent so peers can tell a
			// draw (0) from a win or loss. The RPC also runs on the server and sets
			// drawResultScreen there, which stops it being sent again.
			if(Network.isServer && drawResultScreen == false && GetSkirmishStart() && aliveHeroes <= 1){
				networkView.RPC("EndGameRPC", RPCMode.AllBuffered, aliveHeroes);
			}else if(Network.isServer && drawResultScreen == false && GetCoopStart() && (aliveHeroesTeamA < 1 || aliveHeroesTeamB < 1)){
				networkView.RPC("EndGameCoopRPC", RPCMode.AllBuffered);
			}else{
				//TURN TIMER
				if(turnTimer <= showTimerFrom){
					timerText.text = turnTimer.ToString();
				}else{
					timerText.text = string.Empty;
				}
				
				// In networked modes only the server drives turns; clients only mirror the RPCs
				// below.
				if(GetSPStart() || (Network.isServer && (GetSkirmishStart() || GetCoopStart()))){
					// Only a hero that is alive and unprepared blocks the turn, so dead heroes
					// never hold it up.
					allPrepared = true;
					for(int z = 0; z < heroes.Count; z++){
						if(heroes[z] != null && heroes[z].prepared == false && !heroes[z].dead){
							allPrepared = false;
							break;
						}
					}
					
					//RUN TURN
					if(allPrepared == true && turning == false){
						// Networked games set turning on every peer before each peer calls
						// StartTurn on its heroes.
						if(GetSPStart() == false){
							networkView.RPC("SetTurningRPC", RPCMode.AllBuffered, true);
							networkView.RPC("StartTurnsRPC", RPCMode.AllBuffered);
						}else{
							turning = true;
							StartTurns();
						}
					}
					
					//WAIT FOR TIMER
					if(allPrepared == false && turning == false){
						// When time runs out, each unprepared hero that already holds a card is
						// charged its cost in concentration, floored at 0 (4 concentration and
						// cost 6 gives 0), and the turn starts anyway.
						if(turnTimer <= 0){
							
							//TIMEOUT - SET START COOLDOWN
							for(int z = 0; z < heroes.Count; z++){
								
								if(heroes[z] == null){ continue; }
								
								if(heroes[z].prepared == false && heroes[z].turnCard != null){
									SetConcentration(Mathf.Max(0, heroes[z].concentration - heroes[z].turnCard.cost), heroes[z].tcIndex);
								}
							}
							
							if(GetSPStart()){
								turning = true;
								StartTurns();
								
							}else{
								networkView.RPC("SetTurningRPC", RPCMode.AllBuffered, true);
								networkView.RPC("StartTurnsRPC", RPCMode.AllBuffered);
							}
						}else{ /*END - TIMEOUT - SET START COOLDOWN */
							// Started every frame, but TurnCountDown returns at once while an
							// earlier run is still waiting.
							StartCoroutine("TurnCountDown");
						}
					}
					
					//CHECK IF TURN IS DONE
					if(allPrepared == false && turning == true){
						// allDone counts heroes from the front and stops at the first one not
						// done, so it equals heroes.Count only when all are done; null entries
						// count as done.
						int allDone = 0;
						for(int z = 0; z < heroes.Count; z++){
							if(heroes[z] != null && (heroes[z].GetLocalTurnDone() == false || (heroes[z].GetNetworkTurnDone() == false && heroes[z].isLocal == false))){
								break;  
							}else{
								allDone++;
							}
						}
						
						//CALCULATE DAMAGE AND CODLDOWN
						if(allDone == heroes.Count){
							// Clients never compute damage; they receive the results through
							// SetHealthRPC.
							if(Network.isServer || GetSPStart()){
								turning = false;
								for(int z = 0; z < heroes.Count; z++){
									Hero x = heroes[z];
									if(x == null){ continue; }
									
									if(x.turnOponent != null && x.turnCard != null){
										Hero y = x.turnOponent;
										PlayCard c = x.turnCard;
										PlayCard yC = y.turnCard;
										// Recon resistance is a percentage taken off the attack:
										// hitpointPower 100 with resistance 20 gives 100 - 0.2 *
										// 100 = 80.
										float xDamage = c.hitpointPower - (y.GetReconResistance() / 100f) * c.hitpointPower;
										float yDefence = yC == null ? 0 : yC.defencePower;
										
										// Random.Range(0,3) returns 0, 1 or 2, so below 100 hit
										// chance the full value is kept one time in three and
										// halved otherwise; defence is treated the same way.
										if(c.GetHitChance() < 100){ xDamage = Random.Range(0,3)==1 ? xDamage : xDamage / 2; }
										if(yC != null && yC.GetHitChance() < 100){ yDefence = Random.Range(0,3)==1 ? yDefence : yDefence / 2; }
										
										// Defence is subtracted after rounding is deferred: 40
										// damage against 30 defence gives 10, while 20 against 30
										// is clamped to 0 instead of healing.
										int damage = Mathf.RoundToInt(xDamage - yDefence);
										if(damage < 0) { damage = 0; }
										
										// Health is subtracted locally first, and then the new
										// absolute value is broadcast or applied; SetHealthLocal
										// marks the hero dead at 0 or below.
										y.health = y.health - damage;
										if(GetSPStart() == false){
											networkView.RPC("SetHealthRPC", RPCMode.AllBuffered, y.health, y.tcIndex, true);
										}else{
											SetHealthLocal(y.health, y.tcIndex, true);
										}
									}
								}
								
								// After damage, each hero's turn state is reset, turning is
								// cleared and the timer is restored; single-player then checks the
								// horde wave before the player's own defeat.
								if(GetSPStart() == false){
									networkView.RPC("HandleUserDeadRPC", RPCMode.AllBuffered);
									networkView.RPC("SetTurningOffRPC", RPCMode.AllBuffered);
									networkView.RPC("TurnCountDownRPC", RPCMode.AllBuffered, defaultTimerValue);
								}else{
									HandleUserDeadLocal();
									turning = false;
									turnTimer = defaultTimerValue;
									HandleSPHorde();
									HandleSPPlayerDead();
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Loss takes priority: a dead local player loses even if no opponents remain. Outside horde
	/// mode, an empty enemy side is a win. Both outcomes pause time.
	/// </summary>
	public void HandleSPPlayerDead(){
		if(gc.player.health <= 0 || gc.player.dead){
			drawResultScreen = true;
			gameResult = GameResult.Loose;
			Time.timeScale = 0;
		}else if(nm.spMode != "horde" && GotOponents() == false){
			drawResultScreen = true;
			gameResult = GameResult.Win;
			Time.timeScale = 0;
		}
	}
	
	/// <summary>
	/// Waves step the bot count 1, 2, 3, then reset it to 1 and raise the difficulty; going from
	/// count 3 at difficulty 3 to difficulty 4 ends the run as a win.
	/// </summary>
	public void HandleSPHorde(){
		if(nm.spMode == "horde"){
			if(GotOponents() == false){
				if(nm.hordeBotsAmount < 3){
					nm.hordeBotsAmount += 1;
				}else{
					nm.hordeBotsAmount = 1;
					nm.hordeBotsDifficulty += 1;
				}
				if(nm.hordeBotsDifficulty == 4){
					drawResultScreen = true;
					gameResult = GameResult.Win;
					Time.timeScale = 0;
				}else{
					nextHordeConfirm = true;
					Time.timeScale = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Unpauses, spawns the wave sized by HandleSPHorde, and restores the player's health,
	/// concentration and every main card's cooldown for the new wave.
	/// </summary>
	public void GenerateNextHordeSP(){
		nextHordeConfirm = false;
		Time.timeScale = 1;
		nm.SpawnAISPBots(nm.hordeBotsAmount, nm.hordeBotsDifficulty);
		gc.player.health = gc.player.defaultHealth;
		gc.player.concentration = gc.player.defaultConcentration;
		gc.player.healthAndStaminaSet = false;
		gc.player.UpdateHealthAndStamina();
		
		for(int z = 0; z < gc.player.mainCards.Count; z ++){
			gc.player.mainCards[z].coolDownTrigger =  false;
			gc.player.mainCards[z].cooledDown =  0;
			gc.player.mainCards[z].TurnOnCard();
		}
	}
	
	/// <summary>
	/// Uses the same damage formula as Update, including the random halving, so two calls can
	/// return different values and need not match the resolved damage. Returns 0 when either index
	/// is not found.
	/// </summary>
	public int TurnPrediction(int victimHeroTcIndex, int attackerHeroTcIndex){
		int tdamage = 0;
		Hero victimHero = null;
		Hero attackerHero = null;
		for(int z = 0; z < heroes.Count; z ++){
			if(victimHeroTcIndex == heroes[z].tcIndex){
				victimHero = heroes[z];
			}
			if(attackerHeroTcIndex == heroes[z].tcIndex){
				attackerHero = heroes[z];
			}
			
			if(victimHero != null && attackerHero != null){
				break;
			}
		}
		
		if(victimHero != null && attackerHero != null){
			PlayCard c = attackerHero.turnCard;
			PlayCard yC = victimHero.turnCard;
			float xDamage = c.hitpointPower - (victimHero.GetReconResistance() / 100f) * c.hitpointPower;
			float yDefence = yC == null ? 0 : yC.defencePower;
			
			if(c.GetHitChance() < 100){ xDamage = Random.Range(0,3)==1 ? xDamage : xDamage / 2; }
			if(yC != null && yC.GetHitChance() < 100){ yDefence = Random.Range(0,3)==1 ? yDefence : yDefence / 2; }
			
			int damage = Mathf.RoundToInt(xDamage - yDefence);
			if(damage < 0) { damage = 0; }
			
			tdamage = damage;
		}
		
		return tdamage;
	}
	
	
	//RPC'S
	
	
	[RPC] void EndGameCoopRPC(){
		// Runs on every peer against that peer's own gc.player team, so each side sees the result
		// from its own point of view; equal living counts are a draw.
		int teamAPlayers = 0;
		int teamBPlayers = 0;
		for(int z = 0; z < heroes.Count; z++){
			
			if(heroes[z] == null){ continue; }
					
			if(gc.player.coopTeamIndex == heroes[z].coopTeamIndex){
				if(heroes[z].dead == false){
					teamAPlayers += 1;
				}
			}else{
				if(heroes[z].dead == false){
					teamBPlayers += 1;
				}
			}
		}
		drawResultScreen = true;
		if(teamAPlayers == teamBPlayers){
			gameResult = GameResult.Draw;
		}else if(teamAPlayers > teamBPlayers){
			gameResult = GameResult.Win;
		}else{
			gameResult = GameResult.Loose;
		}
	}
	
	/// <summary>
	/// aliveHeroes comes from the server; each peer then decides win or loss from whether its own
	/// player is still alive.
	/// </summary>
	[RPC] void EndGameRPC(int aliveHeroes){
		drawResultScreen = true;
		if(aliveHeroes == 0){
			gameResult = GameResult.Draw;
		}else if(gc.player.dead == false){
			gameResult = GameResult.Win;
		}else{
			gameResult = GameResult.Loose;
		}
	}

	[RPC] void SetTurningRPC(bool newValue){
		turning = newValue;
	}
	
	[RPC] void StartTurnsRPC(){
		StartTurns();
	}
	
	/// <summary>
	/// In networked games the decremented value goes out as a buffered RPC, so every peer, the
	/// server included, gets the same timer value.
	/// </summary>
	IEnumerator TurnCountDown() {
		if(!turnTimerRoutineRunning){
			turnTimerRoutineRunning = true;
			yield return new WaitForSeconds(1.0f);
			if(GetSPStart()){
				turnTimer = turnTimer - 1;
			}else{
				networkView.RPC("TurnCountDownRPC", RPCMode.AllBuffered, turnTimer - 1);
			}
			turnTimerRoutineRunning = false;
		}
	}
	
	[RPC] void TurnCountDownRPC(int newTimerValue){
		turnTimer = newTimerValue;
	}
	
	[RPC] void SetTurningOffRPC(){
		turning = false;
	}
	
	[RPC] void HandleUserDeadRPC(){
		HandleUserDeadLocal();
	}
	
	/// <summary>
	/// Resets every hero after resolution: returns its card, starts the card's cooldown if it has
	/// one, and clears the done flags, opponent and card selection. In horde mode, dead local bots
	/// have their parent object destroyed, and the resulting null entries are pruned by Update.
	/// </summary>
	public void HandleUserDeadLocal(){
		for(int z = 0; z < heroes.Count; z++){
			
			if(heroes[z].turnCard != null){
				heroes[z].turnCard.BackToDefaultPos();
				if(heroes[z].turnCard.coolDown > 0){
					heroes[z].turnCard.SetCoolDownTrigger(true);
				}
			}
			
			heroes[z].SetLocalTurnDone(false);
			heroes[z].SetNetworkTurnDone(false);
			heroes[z].SetTurnOponent(null);
			heroes[z].SetTurnCard(100);
			
			// Unlike most loops here, this one does not skip null entries.
			if(heroes[z].health <= 0 && heroes[z].isBot && heroes[z].isLocal && nm.spMode == "horde"){
				Destroy(heroes[z].gameObject.transform.parent.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Single-player applies the change directly; otherwise every peer applies it through a
	/// buffered RPC.
	/// </summary>
	public void SetConcentration(int newConcentration, int heroTcIndex){	
		if(GetSPStart()){
			SetConcentrationLocal(newConcentration, heroTcIndex, true);
		}else{
			networkView.RPC("SetConcentrationRPC", RPCMode.AllBuffered, newConcentration, heroTcIndex, true);
		}
	}
	
	[RPC] void SetConcentrationRPC(int newConcentration, int heroTcIndex, bool draw){
		SetConcentrationLocal(newConcentration, heroTcIndex, true);
	}
	
	/// <summary>
	/// Every hero with the matching tcIndex is updated; the stored value may be negative, but the
	/// label shows at least 0.
	/// </summary>
	public void SetConcentrationLocal(int newConcentration, int heroTcIndex, bool draw){
		for(int z = 0; z < heroes.Count; z++){
			if(heroes[z] != null && heroTcIndex == heroes[z].tcIndex){			
				heroes[z].concentration = newConcentration;
				if(draw){
					heroes[z].concentrationText.text = Mathf.Max(0, heroes[z].concentration).ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// Passes draw as false, so peers change the stored health and dead flag but not the health
	/// label.
	/// </summary>
	public void SetHealth(int newHealth, int heroTcIndex){
		networkView.RPC("SetHealthRPC", RPCMode.AllBuffered, newHealth, heroTcIndex, false);
	}
	
	[RPC] void SetHealthRPC(int newHealth, int heroTcIndex, bool draw){
		SetHealthLocal(newHealth, heroTcIndex, draw);
	}
	
	/// <summary>
	/// dead is only ever set here, never cleared, so a hero raised back above 0 stays marked dead.
	/// </summary>
	public void SetHealthLocal(int newHealth, int heroTcIndex, bool draw){
		for(int z = 0; z < heroes.Count; z++){
			if(heroes[z] == null){ continue; }
			
			if(heroTcIndex == heroes[z].tcIndex){			
				heroes[z].health = newHealth;
				if(draw){
					heroes[z].healthText.text = Mathf.Max(0, heroes[z].health).ToString();
				}
				if(heroes[z].health <= 0){
					heroes[z].dead = true;
				}
			}
		}
	}
	
	void StartTurns(){
		for(int z = 0; z < heroes.Count; z++){
			if(heroes[z] != null){
				heroes[z].StartTurn();
			}
		}
	}
	
	[RPC] void TurnReadyRPC(int heroTcIndex){
		for(int z = 0; z < heroes.Count; z++){
			if(heroTcIndex == heroes[z].tcIndex){
				heroes[z].SetPrepared(true);
			}
		}
	}
	
	/// <summary>
	/// Marks only the hero that shares the local player's tcIndex; TurnReadyRPC does the same for
	/// any given index.
	/// </summary>
	public void TurnReady(){
		for(int z = 0; z < heroes.Count; z++){
			if(heroes[z] != null && gc.player.tcIndex == heroes[z].tcIndex){
				heroes[z].SetPrepared(true);
			}
		}
	}
	
	
	[RPC] void SetCoopModeRPC(bool cMode){
		coopMode = cMode;
	}
	
	/// <summary>
	/// Starting a mode closes the menu flow and calls FXPrepare on every peer, including players
	/// who join later, since the RPC is buffered.
	/// </summary>
	[RPC] void SetCoopStartRPC(bool cStart){
		coopStart = cStart;
		nm.menuController.choosedAction = 1000;
		nm.checkPlayers = false;
		nm.coopModeGUI = false;
		nm.FXPrepare();
	}
	
	[RPC] void SetSkirmishStartRPC(bool cStart){
		skirmishStart = cStart;
		nm.menuController.choosedAction = 1000;
		nm.checkPlayers = false;
		nm.skirmishModeGUI = false;
		nm.FXPrepare();
	}
	
	/// <summary>
	/// The server also tells peers, but unbuffered, so peers that connect later do not receive it.
	/// </summary>
	public void SetCoopMode(bool cMode){
		coopMode = cMode;
		if(Network.isServer){
			networkView.RPC("SetCoopModeRPC", RPCMode.All, cMode);
		}
	}
	
	public void SetCoopStart(bool cStart){
		networkView.RPC("SetCoopStartRPC", RPCMode.AllBuffered, cStart);
	}
	
	public void SetSkirmishStart(bool cStart){
		networkView.RPC("SetSkirmishStartRPC", RPCMode.AllBuffered, cStart);
	}
	
	/// <summary>
	/// Single-player sets its flag and menu state locally with no RPC.
	/// </summary>
	public void SetSPStart(bool cStart){
		spStart = cStart;
		nm.menuController.choosedAction = 1000;
		nm.checkPlayers = false;
		nm.skirmishModeGUI = false;
		nm.FXPrepare();
	}
	
	public bool GetCoopMode(){
		return coopMode;
	}
	
	public bool GetCoopStart(){
		return coopStart;
	}

	public bool GetSkirmishStart(){
		return skirmishStart;
	}
	
	public bool GetSPStart(){
		return spStart;
	}
	
	public bool GameIsPlayed(){
		return GetSkirmishStart() || GetCoopStart() || GetSPStart();
	}
	
	public void CheckConnectedPlayers(){
		networkView.RPC("SetLostPlayerGUIRPC", RPCMode.AllBuffered, true);
	}
	
	[RPC] public void SetLostPlayerGUIRPC(bool nValue){
		drawLostPlayerGUI = nValue;
	}
	
	// Get new tcIndex
	public int GetNextHeroIndex(){
		int newIndex = 0;
		if(heroes.Count > 0){
			for(int z = 0; z < heroes.Count; z++){
				
				if(heroes[z].tcIndex == newIndex){
					newIndex += 1; //count from 0 -> next
				}             
			}
		}
		
		return newIndex;
	}
	
	/// <summary>
	/// Sizes scale by integer percent, so at ratio 1.5 the label font is 13 * 150 / 100 = 19.
	/// </summary>
	void OnGUI(){
		float ratio = Screen.width / nm.deckController.originalWidth;
		GUI.skin = nm.menuController.wwSkin;
		GUI.skin.font = nm.menuController.guiFont;
		
		GUIStyle labelX = new GUIStyle(GUI.skin.label);
		labelX.fontSize = 13*((int)(ratio*100))/100;
		labelX.alignment = TextAnchor.MiddleCenter;
		
		// The disconnect panel pauses the game; a host can continue only while at least one
		// connection remains, and anyone can exit, which reloads the current level.
		if(drawLostPlayerGUI && nm.menuController.pauseMenu == false && drawResultScreen == false){
			Time.timeScale = 0f;
			GUILayout.BeginArea(new Rect(Screen.width / 2- 150,Screen.height / 2 - 100,300, 200), nm.deckController.scrollStyle);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Player disconnected");
			GUILayout.EndHorizontal();
			
			GUILayout.Space(20);
			GUILayout.BeginHorizontal(nm.deckController.scrollStyle);
			if(Network.isClient){
				GUILayout.Button("Waiting for host");
				
				if(GUILayout.Button ("Exit game")) {
					Time.timeScale = 1f;
					networkView.RPC("SetLostPlayerGUIRPC", RPCMode.AllBuffered, false);
					Network.Disconnect();
					Application.LoadLevel(Application.loadedLevel);	
				}	
			}else{
				if(Network.connections.Length > 0){
					if(GUILayout.Button ("Continue game")) {
						Time.timeScale = 1f;
						networkView.RPC("SetLostPlayerGUIRPC", RPCMode.AllBuffered, false);
					}	
				}
				
				if(GUILayout.Button ("Exit game")) {
					Time.timeScale = 1f;
					networkView.RPC("SetLostPlayerGUIRPC", RPCMode.AllBuffered, false);
					Network.Disconnect();
					MasterServer.UnregisterHost();
					Application.LoadLevel(Application.loadedLevel);	
				}	
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}else{
			// Outside single-player, any pause is lifted whenever the disconnect panel is hidden;
			// single-player keeps its result and wave pauses.
			if(Time.timeScale == 0f && GetSPStart() == false){
				Time.timeScale = 1f;
			}
		}
		
		if(nextHordeConfirm || drawResultScreen){
			if(nm.menuController.pauseMenu == false){
				
				GUILayout.BeginArea(new Rect(Screen.width / 2- 150,Screen.height / 2 - 100,300, 200), nm.deckController.scrollStyle);
				GUILayout.BeginHorizontal();
				if(nextHordeConfirm){
					GUILayout.Label("Prepare for next wave");
					GUILayout.EndHorizontal();
					
					GUILayout.Space(20);
					GUILayout.BeginHorizontal(nm.deckController.scrollStyle);
					if (GUILayout.Button("Press when ready")) {
	  					GenerateNextHordeSP();
					}
					GUILayout.EndHorizontal();
					
					GUILayout.EndArea();
				}else{
				
					if(gameResult == GameResult.Win){
						GUILayout.Label("You won");
					}else if(gameResult == GameResult.Draw){
						GUILayout.Label("Draw");
					}else if(gameResult == GameResult.Loose){
						GUILayout.Label("You loose");
					}
					GUILayout.EndHorizontal();
					
					GUILayout.Space(20);
					GUILayout.BeginHorizontal(nm.deckController.scrollStyle);
					if (GUILayout.Button("Exit")) {
	  					Network.Disconnect();
	  					MasterServer.UnregisterHost();
	  					Application.LoadLevel(Application.loadedLevel);
					}
					GUILayout.EndHorizontal();
					GUILayout.EndArea();
					
					// Clearing these after the result is drawn stops Update's networked turn and
					// end-game logic and hides the team bars.
					skirmishStart = false;
					coopStart = false;
				}
			}
		}
		
		if(gc.player && heroes.Count > 0){
			if(skirmishStart || coopStart || spStart){
				float guiBtnW = 100* ratio;
				float guiBtnH = 80* ratio;
				int playerTeam = 0;
				int enemyTeam = 0;
				for(int z = 0; z < heroes.Count; z++){
					
					if(heroes[z] == null){ continue; }
							
					// The player's team is the local hero alone, or in co-op every hero sharing
					// its coopTeamIndex.
					if(heroes[z] == gc.player || (coopStart && heroes[z].coopTeamIndex == gc.player.coopTeamIndex)){
						playerTeam += 1;
					}else{
						enemyTeam += 1;
					}
				}
				
				// Each bar is one button wide per hero, with the player's on the left and the
				// enemies' aligned to the right edge.
				float playerWidth = guiBtnW * playerTeam;
				float enemyWidth = guiBtnW * enemyTeam;
				
				GUIStyle greenLayout = new GUIStyle();
				// The solid-color textures are built once and reused on later frames.
				if(greenTex == null){
					greenTex = MakeTex(1, 1, Color.green);
				}
				greenLayout.normal.background = greenTex;
				
				GUIStyle textLabelX = new GUIStyle();
				//HEADING OF THE PANEL
				heading.fontSize = 5*((int)(ratio*100))/100;
				GUILayout.BeginArea(new Rect(0,0,playerWidth,150*  ratio), nm.deckController.scrollStyle);
				GUILayout.BeginHorizontal(greenLayout);
				GUILayout.Label(string.Empty, heading);
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				for(int z = 0; z < heroes.Count; z++){
					
					if(heroes[z] == null){ continue; }
					
					if(heroes[z] == gc.player || (coopStart && heroes[z].coopTeamIndex == gc.player.coopTeamIndex)){
						// Health above 499 draws green, 300 to 499 orange, and lower red.
						if(heroes[z].health > 499){
							textLabelX = greenLabel;
						}else if(heroes[z].health > 299){
							textLabelX = orangeLabel;
						}else{
							textLabelX = redLabel;
						}
						DrawPlayerGUI(heroes[z], textLabelX, labelX, guiBtnW, guiBtnH, ratio, false);
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				GUIStyle redLayout = new GUIStyle();
				if(redTex == null){
					redTex = MakeTex(1, 1, Color.red);
				}
				redLayout.normal.background = redTex;
				GUILayout.BeginArea(new Rect(Screen.width - enemyWidth,0,enemyWidth,150* ratio), nm.deckController.scrollStyle);
				GUILayout.BeginHorizontal(redLayout);
				GUILayout.Label(string.Empty, heading);
				GUILayout.EndHorizontal();	
				
				GUILayout.BeginHorizontal();
				for(int z = 0; z < heroes.Count; z++){
					
					if(heroes[z] == null || heroes[z] == gc.player || (coopStart && heroes[z].coopTeamIndex == gc.player.coopTeamIndex) ){ continue; }
					
					if(heroes[z].health > 499){
						textLabelX = greenLabel;
					}else if(heroes[z].health > 299){
						textLabelX = orangeLabel;
					}else{
						textLabelX = redLabel;
					}
					
					DrawPlayerGUI(heroes[z], textLabelX, labelX, guiBtnW, guiBtnH, ratio, true);
				}
				
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}	
		}
	}
	
	/// <summary>
	/// The portrait is chosen by matching the hero's ToString against names, and a hero that
	/// matches none gets no button. A click picks the opponent only in the enemy bar, only while
	/// the player is unprepared and the target alive, and in co-op only across teams. The passed
	/// label style is changed in place.
	/// </summary>
	public void DrawPlayerGUI(Hero someHero, GUIStyle textLabelX, GUIStyle nameText, float guiBtnW, float guiBtnH, float ratio, bool enemy){
		
		textLabelX.fontSize = 17*((int)(ratio*100))/100;
		textLabelX.alignment = TextAnchor.MiddleCenter;
		textLabelX.padding = new RectOffset(0,0,0,0 );
		
		GUILayout.BeginVertical();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label(someHero.playerName, nameText);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		if(someHero.ToString().Contains("WolfFire")){
			if(GUILayout.Button(nm.deckController.heroesTextures[2], textLabelX, GUILayout.Width(guiBtnW), GUILayout.Height(guiBtnH)) && enemy && gc.player.prepared == false && someHero.dead == false){
				if(GetCoopMode() == false || gc.player.coopTeamIndex != someHero.coopTeamIndex){
					gc.player.SetTurnOponent(someHero);
				}
			}
		}else if(someHero.ToString().Contains("WolfAir")){
			if(GUILayout.Button(nm.deckController.heroesTextures[0], textLabelX, GUILayout.Width(guiBtnW), GUILayout.Height(guiBtnH)) && enemy && gc.player.prepared == false && someHero.dead == false){
				if(GetCoopMode() == false || gc.player.coopTeamIndex != someHero.coopTeamIndex){
					gc.player.SetTurnOponent(someHero);
				}
			}
		}else if(someHero.ToString().Contains("WolfWater")){
			if(GUILayout.Button(nm.deckController.heroesTextures[3], textLabelX, GUILayout.Width(guiBtnW), GUILayout.Height(guiBtnH)) && enemy && gc.player.prepared == false && someHero.dead == false){
				if(GetCoopMode() == false || gc.player.coopTeamIndex != someHero.coopTeamIndex){
					gc.player.SetTurnOponent(someHero);
				}
			}
		}else if(someHero.ToString().Contains("WolfEarth")){
			if(GUILayout.Button(nm.deckController.heroesTextures[1], textLabelX, GUILayout.Width(guiBtnW), GUILayout.Height(guiBtnH)) && enemy && gc.player.prepared == false && someHero.dead == false){
				if(GetCoopMode() == false || gc.player.coopTeamIndex != someHero.coopTeamIndex){
					gc.player.SetTurnOponent(someHero);
				}
			}
		}
		
		GUILayout.EndHorizontal();
			
		GUILayout.BeginHorizontal();
		// Health and concentration are shown as health/concentration, each floored at 0.
		GUILayout.Label(Mathf.Max(0, someHero.health).ToString()+"/"+Mathf.Max(0, someHero.concentration).ToString(), textLabelX, GUILayout.Width(guiBtnW));
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Builds a width-by-height texture filled with one color; Apply uploads the pixels so the
	/// texture can be drawn.
	/// </summary>
	private Texture2D MakeTex( int width, int height, Color col ){	
		Color[] pix = new Color[width * height];
        for(int i = 0; i < pix.Length; ++i){
        	pix[i] = col;
        }
        
        Texture2D result = new Texture2D( width, height );
        result.SetPixels( pix );
        result.Apply();
        return result;
	}
	
	/// <summary>
	/// True as soon as any hero other than the local player's tcIndex has positive health; an empty
	/// list returns false.
	/// </summary>
	public bool GotOponents(){
		if(heroes.Count > 0){
			bool hasOponents = false;
			for(int z = 0; z < heroes.Count; z++){
				if(heroes[z].tcIndex != gc.player.tcIndex && heroes[z].health > 0){
					hasOponents = true;
					break;
				}
			}
			return hasOponents;
		}else{
			return false;
		}
	}
}
