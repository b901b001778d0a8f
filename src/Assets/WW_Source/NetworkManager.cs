/*
 * Runs the multiplayer lobby on Unity's legacy networking: it points MasterServer and the NAT
 * facilitator at the configured host, starts or joins sessions, and draws the pre-game screen for
 * co-op and skirmish. Each frame Update refreshes the host list and, on the server while
 * checkPlayers is true, sends RPCs to every peer that raise a lobby flag and spawn that peer's
 * player through DeckController. OnGUI picks the lobby by reading instanceGameName, parses co-op
 * team sizes from it, and the host's Start Game button hands control to the turn controller.
 * Players connecting once a game is played are closed and remembered in refusedPlayers.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkManager : MonoBehaviour {
	
	public Transform[] spawnObject;
	public GameController gameController;

	// Expose server's connection details in the interface
	public string gameName 					= "WolfWars";								// the working game name for the MasterServer to register
	public string serverIpAddress 			= "203.0.113.10";							// public static IP Address for this server
	public int serverPort 					= 24900;									// MasterServer port
	public string facilitatorIpAddress 		= "203.0.113.10";							// same IP Address for this server (used for NAT facilitation)
	public int facilitatorPort 				= 24800;									// open UDP port for NAT traversal

	/// <summary>
	/// Set by PrepareMpGame; StartServer passes maxPlayers - 1 as the connection limit because the
	/// host fills one seat, so 4 allows 3 remote connections.
	/// </summary>
	public int maxPlayers;
	
	// FX Environment
	public GameObject introMusic;
	public GameObject gameMusic;
	public GameObject lights;
	
	public bool refreshing = false;
	/// <summary>
	/// Overwritten every frame with PollHostList, so it holds the answer to the latest
	/// RefreshHostList request.
	/// </summary>
	public HostData[] hostData;
	
	public MenuController menuController;
	public DeckController deckController;
	/// <summary>
	/// Both flags are raised only by RPCs; OnGUI tests coopModeGUI first, so once it is true the
	/// skirmish lobby is never drawn.
	/// </summary>
	public bool skirmishModeGUI = false;
	public bool coopModeGUI = false;
	
	/// <summary>
	/// While true, the server resends both RPCs every frame; nothing here clears it.
	/// </summary>
	public bool checkPlayers = true;
	/// <summary>
	/// Only the server writes this in Update; a client keeps its value, so with the default 0 it
	/// shows "Waiting for players" instead of Start Game.
	/// </summary>
	public int playerCount;
	/// <summary>
	/// Set by PrepareMpGame on the host and JoinGame on a client; OnGUI tests it for "Co-op" or
	/// "Skirmish" and parses team sizes from it.
	/// </summary>
	public string instanceGameName = string.Empty;
	public bool playerSpawned = false;

	/// <summary>
	/// A player closed in OnPlayerConnected still raises OnPlayerDisconnected; this list lets that
	/// handler skip the connected-players check.
	/// </summary>
	public List<NetworkPlayer> refusedPlayers = new List<NetworkPlayer>();
	
	public string spMode = string.Empty;
	public GameObject aiBotPrefab;
	public int hordeBotsAmount;
	public int hordeBotsDifficulty;

	/// <summary>
	/// Must run before StartServer or RefreshHostList so registration and host queries reach the
	/// configured master server.
	/// </summary>
	void Start () {
		// Set server details for the MasterServer. (Other clients don't need to set it)
		MasterServer.ipAddress = serverIpAddress;
		MasterServer.port = serverPort;
		
		// Set server details for Nat Facilitator (necessary for NAT traversal)
		Network.natFacilitatorIP = facilitatorIpAddress;
		Network.natFacilitatorPort = facilitatorPort;
	}
	
	void Update() {
		// Poll for hosts that match the game name. Run continuous while in the game menu.
		hostData = MasterServer.PollHostList();

		// The turn controller's mode decides which RPC pair goes out; OnGUI also calls
		// SetCoopMode, so the lobby drawn can switch this.
		if(!gameController.turnController.GetCoopMode()) {
			// Server checks when a new player should be spawned
			if(Network.isServer && checkPlayers) {
				playerCount = Network.connections.Length;
				// RPCMode.All runs the RPC on the server as well, so the host spawns its own
				// player the same way clients do.
				networkView.RPC("StartDrawingSkirmishGUI",RPCMode.All);
				networkView.RPC("StartSkirmishSessionRPC", RPCMode.All);
			}
		}
		else {
			// Server checks when a new player should be spawned
			if(Network.isServer && checkPlayers) {
				playerCount = Network.connections.Length;
				networkView.RPC("StartDrawingCoopGUI",RPCMode.All);
				networkView.RPC("StartCoopSessionRPC", RPCMode.All);
			}
		}
	}

	[RPC]
	void StartDrawingSkirmishGUI() {
		skirmishModeGUI = true;
	}

	[RPC]
	void StartDrawingCoopGUI() {
		coopModeGUI = true;
	}

	[RPC]
	void StartCoopSessionRPC() {
		// GetNextHeroIndex is evaluated on each receiving peer, so each peer's own turn controller
		// chooses the spawn index.
		SpawnPlayerCoop(gameController.turnController.GetNextHeroIndex());
	}


	[RPC]
	void StartSkirmishSessionRPC() {
		SpawnPlayerSkirmish(gameController.turnController.GetNextHeroIndex());
	}
	
	/// <summary>
	/// Switches to game music only while the intro is playing, so a second call does not restart
	/// the game track.
	/// </summary>
	public void FXPrepare() { 
		
		if(introMusic != null && gameMusic != null) {
			if(introMusic.audio.isPlaying) {
				introMusic.audio.Stop();
				gameMusic.audio.Play();
			}
		}

		if(lights != null) { 
			lights.SetActive(true);
		}
	}
	
	public void StartServer (string gameInstanceName, string comment) {
		
		bool useNat = Network.HavePublicAddress();
												
		// The NAT flag is the negation of HavePublicAddress: NAT punchthrough is used only when
		// the machine has no public address.
		Network.InitializeServer(maxPlayers - 1, 25001, !useNat);
		// Registers under gameName as the game type, the same filter RefreshHostList queries with,
		// and gameInstanceName as the listed name.
		MasterServer.RegisterHost(gameName, gameInstanceName, comment);
	}
	
	public void RefreshHostList() {
		MasterServer.RequestHostList(gameName);
	}
	
	void SpawnPlayerSkirmish(int spawnIndex) {
		// An empty selectedDeck means no deck is chosen yet; because the server keeps resending
		// the spawn RPC, the spawn happens once a deck is picked, and playerSpawned then blocks
		// repeats.
		if( !playerSpawned && menuController.selectedDeck != string.Empty ) {
			playerSpawned = true;
			deckController.DrawDeck(menuController.selectedDeck, spawnIndex);
		}
	}
	
	/// <summary>
	/// Bots are numbered from 1: amount 3 makes "Bot 1" to "Bot 3" with tcIndex 1 to 3. A
	/// difficulty outside 1 to 3 leaves the prefab's own level.
	/// </summary>
	public void SpawnAISPBots(int amount, int difficulty) {
		for(int i = 1; i <= amount; i++) {
			GameObject botObject = (GameObject)Instantiate(aiBotPrefab, Vector3.zero, Quaternion.identity);
			if(botObject) {
				AIBot aibot = botObject.GetComponent<AIBot>();
				if(aibot != null) {
					switch(difficulty) {
					case 1:
						aibot.level = AIBot.AILevel.Easy;
						break;
					case 2:
						aibot.level = AIBot.AILevel.Normal;
						break;
					case 3:
						aibot.level = AIBot.AILevel.Hard;
						break;
					}

					aibot.tcIndex = i;
					aibot.setupBot = true;
					aibot.drawDeck = true;
					aibot.botName = "Bot " + i;
				}
			}
		 }
	}
	
	/// <summary>
	/// Same guard as the network spawns, but draws through DrawSPDeck.
	/// </summary>
	public void SpawnSPPlayer(int spawnIndex) {
		if( !playerSpawned && menuController.selectedDeck != string.Empty ) {
			playerSpawned = true;
			deckController.DrawSPDeck(menuController.selectedDeck, spawnIndex);
		}
	}
	
	void SpawnPlayerCoop(int spawnIndex) {
		if( !playerSpawned && menuController.selectedDeck != string.Empty ) {
			playerSpawned = true;
			deckController.DrawDeck(menuController.selectedDeck, spawnIndex);
		}
	}

	public void Disconnect() {
		Network.Disconnect();
		// Removes this host's master server listing so it no longer appears in other players' host
		// lists.
		MasterServer.UnregisterHost();
	}

	public void JoinGame(HostData hd) {
		// Stored before connecting so the lobby can read the mode and team sizes from the joined
		// game's name.
		instanceGameName = hd.gameName;
		Network.Connect(hd);
	}

	public void PrepareMpGame(int players, string gameName, string comment) {
		maxPlayers = players;
		instanceGameName = gameName;
		StartServer(gameName, comment);
	}

	void OnServerInitialized() {
		Debug.Log("Server Initialized");
	}
	
	void OnMasterServerEvent(MasterServerEvent mse) {
		if (mse == MasterServerEvent.RegistrationSucceeded) {
			Debug.Log("Registered Server!");
		}
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		// Reloading the current level discards all lobby and game state after losing the server.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void  OnPlayerDisconnected( NetworkPlayer player  ){
		// Clears the player's buffered RPCs and network-instantiated objects so later joiners do
		// not receive them.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);

		if(!refusedPlayers.Contains(player)) {
			if(gameController.turnController.GameIsPlayed()) {
				gameController.turnController.CheckConnectedPlayers();
			}
		}
	}

	void OnPlayerConnected(NetworkPlayer player) {
		// A join after the game has started is refused; false closes the connection without
		// sending a disconnection notice.
		if(gameController.turnController.GameIsPlayed() == true) {
			if(!refusedPlayers.Contains(player)) {
				refusedPlayers.Add(player);
			}
			
			Network.CloseConnection(player, false);
		}
	}
	
	void OnGUI() {
		GUI.skin = menuController.wwSkin;
		GUI.skin.font = menuController.guiFont;

		// GUI.skin.label is the skin's own style object, so this changes labels skin-wide; the
		// copy below gives a separate left-aligned style.
		GUIStyle heroNameStyle = GUI.skin.label;
		heroNameStyle.alignment = TextAnchor.MiddleCenter;

		GUIStyle heroNameFirstPlayerStyle = new GUIStyle(heroNameStyle);
		heroNameFirstPlayerStyle.alignment = TextAnchor.MiddleLeft;

		// With a 1000-pixel screen, the area starts at x 315 and is 1000 - 300 - 30 = 670 wide.
		float scrollerWidth = Screen.width - Screen.width * 0.3f - 30;
		float scrollerHeight = 150;
		
		if(coopModeGUI == true && menuController.drawPlayersDecks == false) {
			if(instanceGameName != string.Empty) {
				if(instanceGameName.Contains("Co-op")) {
					GUILayout.BeginArea(new Rect(Screen.width * 0.3f + 15, 15, scrollerWidth, Screen.height - 30), deckController.scrollStyle);

					gameController.turnController.SetCoopMode(true);

					string removeCoop = instanceGameName.Replace(" Co-op", string.Empty);

					// Splits on the characters 'v' and 's', dropping empty pieces: "2vs2 Co-op"
					// becomes "2vs2" and then ["2", "2"], one entry per team, each its capacity.
					string[] split = removeCoop.Split("vs".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
					int[] teamPlayers = new int[split.Length];

					if(split.Length > 0) {

						if(menuController.selectedDeck == string.Empty) {
							GUIStyle startButtonStyle = new GUIStyle(GUI.skin.button);
							startButtonStyle.normal.textColor = Color.green;
							startButtonStyle.hover.textColor = Color.green;


							GUILayout.BeginHorizontal();
								GUILayout.Label("Select some deck to play with");
							GUILayout.EndHorizontal();

							GUILayout.BeginHorizontal();
								if(GUILayout.Button("Choose deck", startButtonStyle)) {
									menuController.drawPlayersDecks = true;
									menuController.chooseFromDecks = true;
								}	
							GUILayout.EndHorizontal();

							GUILayout.Space(20);
						}

						GUILayout.BeginHorizontal();
							for(int i = 0; i < split.Length; i++) {
								
								int maxPlayersInTeamCounter = 0;
								// Team indices are 1-based; heroes with coopTeamIndex 0 belong to
								// no team and are not counted.
								for(int j = 0; j < gameController.turnController.heroes.Count; j ++) {
									if(gameController.turnController.heroes[j].coopTeamIndex == (i + 1)) {
										maxPlayersInTeamCounter ++;
									}
								}
								
								GUILayout.BeginVertical(GUILayout.Width((scrollerWidth / 2) - 10));
								GUILayout.BeginHorizontal();
								if(GUILayout.Button("Join Team " + (i + 1))) {
									// Joining takes effect only if the team is below its parsed
									// capacity and a deck is chosen.
									if(maxPlayersInTeamCounter < int.Parse(split[i]) && menuController.selectedDeck != string.Empty) {
										gameController.player.SetCoopTeam(i + 1);
									}
								}
								GUILayout.EndHorizontal();
								
								GUILayout.BeginHorizontal();
								GUILayout.Label(maxPlayersInTeamCounter + " of " + split[i]);
								GUILayout.EndHorizontal();
								
								for(int j = 0; j < gameController.turnController.heroes.Count; j ++) {
									if(gameController.turnController.heroes[j].coopTeamIndex == (i + 1)) {
										GUILayout.BeginHorizontal(deckController.scrollStyle);
										GUILayout.Label(gameController.turnController.heroes[j].playerName, heroNameFirstPlayerStyle);
										GUILayout.EndHorizontal();
										GUILayout.Space(5);

										teamPlayers[i] ++;
									}
								}

								GUILayout.EndVertical();

								if(i == 0) {
									GUILayout.Space(5);
								}
							}
						GUILayout.EndHorizontal();

						// Start needs every team to have at least one hero, plus a spawned local
						// player already on a team.
						bool allTeamsHavePlayers = true;
						for(int x = 0; x < teamPlayers.Length; x ++) {
							if(teamPlayers[x] == 0) {
								allTeamsHavePlayers = false;
								break;
							}
						}

						if(allTeamsHavePlayers && playerSpawned == true && gameController.player != null && gameController.player.coopTeamIndex != 0) {
							GUIStyle startButtonStyle = new GUIStyle(GUI.skin.button);
							startButtonStyle.normal.textColor = Color.green;
							startButtonStyle.hover.textColor = Color.green;
							
							GUILayout.Space(20);

							GUILayout.BeginHorizontal();
								// Only the host with at least one remote connection gets the
								// button; everyone else sees a waiting label.
								if(playerCount > 0 && Network.isServer) {
									if(GUILayout.Button("Start Game", startButtonStyle)) {
										gameController.turnController.SetCoopStart(true);
									}
								}
								else {
									GUILayout.Label("Waiting for players", heroNameFirstPlayerStyle);
								}
							GUILayout.EndHorizontal();
						}
						else {
							GUILayout.Space(20);
							GUILayout.BeginHorizontal();
							GUILayout.Label("Waiting for players", heroNameFirstPlayerStyle);
							GUILayout.EndHorizontal();
						}
					}

					GUILayout.Space(20);

					GUILayout.BeginHorizontal();
						if(GUILayout.Button("Cancel")) {
							Disconnect();
						}
					GUILayout.EndHorizontal();
					
					// END
					GUILayout.EndArea();
				}
			}
		}
		else if(skirmishModeGUI == true && menuController.drawPlayersDecks == false) {
			if(instanceGameName != string.Empty) {
				if(instanceGameName.Contains("Skirmish")) {
					GUILayout.BeginArea(new Rect(Screen.width * 0.3f + 15, 15, Screen.width - Screen.width * 0.3f - 30, Screen.height - 30), deckController.scrollStyle);
					
					// Called every frame the skirmish lobby is shown, keeping the turn controller
					// out of co-op mode.
					gameController.turnController.SetCoopMode(false);
					
					if(menuController.selectedDeck == string.Empty) {
						GUIStyle startButtonStyle = new GUIStyle(GUI.skin.button);
						startButtonStyle.normal.textColor = Color.green;
						startButtonStyle.hover.textColor = Color.green;
						
						GUILayout.BeginHorizontal();
						GUILayout.Label("Select some deck to play with");
						GUILayout.EndHorizontal();
						
						GUILayout.BeginHorizontal();
						if(GUILayout.Button("Choose deck", startButtonStyle)) {
							menuController.drawPlayersDecks = true;
							menuController.chooseFromDecks = true;
						}	
						GUILayout.EndHorizontal();
						
						GUILayout.Space(20);
					}
					
					int playersCounter = 0;
					if(gameController.turnController.heroes.Count > 0) {
						
						GUILayout.BeginHorizontal();
						GUILayout.Label("Connected players", heroNameFirstPlayerStyle);
						GUILayout.EndHorizontal();
						
						
						for(int j = 0; j < gameController.turnController.heroes.Count; j ++) {
							// Null entries are skipped and not counted toward the two players
							// needed to start.
							if(gameController.turnController.heroes[j] == null) {
								continue;
							}
							GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label(gameController.turnController.heroes[j].playerName, heroNameFirstPlayerStyle);
							GUILayout.EndHorizontal();
							GUILayout.Space(5);
							
							playersCounter ++;
						}

					}
					
					// Skirmish start needs two listed players and a local player on no team, which
					// is coopTeamIndex 0.
					if(playersCounter >= 2 && playerSpawned == true && gameController.player != null && gameController.player.coopTeamIndex == 0) {
						GUIStyle startButtonStyle = new GUIStyle(GUI.skin.button);
						startButtonStyle.normal.textColor = Color.green;
						startButtonStyle.hover.textColor = Color.green;
						
						GUILayout.Space(20);
						
						GUILayout.BeginHorizontal();
						if(playerCount > 0 && Network.isServer) {
							if(GUILayout.Button("Start Game", startButtonStyle)) {
								gameController.turnController.SetSkirmishStart(true);
							}
						}
						else {
							GUILayout.Label("Waiting for players", heroNameFirstPlayerStyle);
						}
						GUILayout.EndHorizontal();
					}
					else {
						GUILayout.Space(20);
						GUILayout.BeginHorizontal();
						GUILayout.Label("Waiting for players", heroNameFirstPlayerStyle);
						GUILayout.EndHorizontal();
					}
					
					GUILayout.Space(20);
					
					GUILayout.BeginHorizontal();
					if(GUILayout.Button("Cancel")) {
						Disconnect();
					}
					GUILayout.EndHorizontal();
					
					// END
					GUILayout.EndArea();
				}
			}
		}
	}
 
}
