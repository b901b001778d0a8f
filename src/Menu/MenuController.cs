/*
 * Builds the game's whole immediate-mode menu in Unity's OnGUI: profile creation, the main,
 * single-player and multiplayer menus, deck browsing and editing, and the in-game pause overlay.
 * The integer choosedAction picks which screen is drawn each frame, and button handlers move
 * between screens by changing it. Decks are stored in PlayerPrefs under a running count
 * "PlayerDecks", with one hero key "dhero_N" per deck and card keys "dhero_N_cJ". Fixed-layout
 * screens are drawn through SetMatrix/RestoreMatrix, which scale from a 1280x720 reference layout.
 * Layout-driven screens instead size themselves from Screen.width. Game start, joining and
 * disconnecting go through networkManager and turnController.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuController : MonoBehaviour {
	
	/// <summary>
	/// Reference resolution the fixed menu layout is designed for; SetMatrix divides the real
	/// screen size by these values to get the GUI scale.
	/// </summary>
	public float originalWidth = 1280;
	public float originalHeight = 720;
	
	public Texture2D cursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	public Font guiFont;
	/// <summary>
	/// Per-axis GUI scale computed by SetMatrix, with z kept at 1.
	/// </summary>
	private Vector3 scale;
	/// <summary>
	/// GUI.matrix saved by the latest SetMatrix and put back by RestoreMatrix; one slot only, so
	/// calls must alternate.
	/// </summary>
	private Matrix4x4 svMat;
	
	
	/// <summary>
	/// Current screen: 0 main menu, 1 multiplayer, 2 deck list, 4 single player, 21 deck
	/// create/edit; 1000 is treated as in-game, where only pause controls are drawn.
	/// </summary>
	public int choosedAction = 0;
	
	public NetworkManager networkManager;
	
	public DeckController deckController;
	
	public TurnController turnController;
	
	/// <summary>
	/// Set in Start from integer division of Screen.width, so a 1281-pixel-wide screen gives 320.
	/// </summary>
	public float mainMenuWidth;
	
	public float buttonWidth = 250;
	public float buttonHeight = 30;
	public float buttonSpace = 10;
	public float mainMenuStartX = 10;
	public float mainMenuStartY = 200;
	
	/// <summary>
	/// Number of the deck picked for play, as text; the Start game buttons appear only once this is
	/// non-empty.
	/// </summary>
	public string selectedDeck = string.Empty;
	
	public GUISkin wwSkin;
	public Texture areaTexture, wwLogo;
	
	public GUIStyle mainMenuStyle;
	
	public Vector2 scrollPositionDecks;
	public Vector2 scrollPlayDecks;
	
	/// <summary>
	/// While true, OnGUI draws the deck list as a picker, and the settings panels hide their own
	/// controls.
	/// </summary>
	public bool drawPlayersDecks = false;
	/// <summary>
	/// Together with drawPlayersDecks, switches deck-list clicks from opening the editor to
	/// choosing the deck.
	/// </summary>
	public bool chooseFromDecks = false;
	
	/// <summary>
	/// Player count for the chosen co-op layout; ResetCoop zeroes it and DrawMPSettings sets it
	/// again on every frame that co-op is shown.
	/// </summary>
	public int coopPlayers = 0;
	
	private List<int> coopTeamsPlayers = new List<int>();
	public List<string> coopTeamsPlayersStr = new List<string>();
	public string teamsString = "2";
	public string skirmishPlayersString = "2";
	
	public int players = 2;
	
	public string coopGameName = "Co-op";
	
	public Vector2 scrollHosts;
	
	public int selectedMPGridInt = 0;	
	public int selectedSkirmishGridInt = 0;
	public int selectedSPGridInt = 0;
	public int selectedDifficulty = 0;
	public int selectedCoopGridInt = 0;
	
	public string[] mpGridGames = new string[2]{"skirmish","co-op"};
	public string[] mpSkirmishGames = new string[3]{"2","3","4"};
	public string[] spGridGames = new string[2]{"deathmatch","horde"};
	public string[] spDificulties = new string[3]{"easy","normal","hard"};
	
	public GameObject mainMenuBlock;
	
	public bool pauseMenu = false;
	
	public bool profileMenu = false;
	public string profileName = string.Empty;
	
	public string settings = string.Empty;
	public float ambianceLevel = 1;
	public bool fullscreen = true;
	public int selectedOptionsResolution = 0;
	/// <summary>
	/// Index-aligned with the width and height arrays below, e.g. index 3 is "1280x720" with 1280
	/// and 720.
	/// </summary>
	private string[] optionsResolutions = new string[5]{"640x480","720x480","1024x600","1280x720","1600x900"};
	private int[] optionsResolutionsWidth = new int[5]{640, 720, 1024, 1280, 1600};
	private int[] optionsResolutionsHeight = new int[5]{480, 480, 600, 720, 900};
	public int selectedOptionsQuality = 0;
	public string[] optionsQuality;
	
	public string gameComment = string.Empty;
	public string[] mpCoopGames = new string[3]{"1 VS 2","2 VS 2","1 VS 3"};
	
	void Start () {
		// Fills the quality list from the engine's configured quality level names.
		optionsQuality = QualitySettings.names;
		mainMenuWidth = Screen.width/4;
		// Co-op state starts cleared, so coopGameName begins as "Co-op".
		ResetCoop();
		if (mainMenuBlock) {
			mainMenuBlock.SetActive(false);
		}
		
		// A saved profile name seeds the default hosted game name, e.g. "Ann" gives "Ann's Game".
		if (PlayerPrefs.HasKey("profile_name")) {
			profileName = PlayerPrefs.GetString("profile_name", string.Empty);
			gameComment = profileName + "'s Game";
		}
	}
	/// <summary>
	/// Checks for Escape while in game; outside that case it opens the profile prompt whenever no
	/// profile name is saved yet.
	/// </summary>
	void Update () {
		// Escape pauses only during play (1000) and only when neither the result screen nor the
		// lost-player screen is up.
		if (choosedAction == 1000 && !turnController.drawResultScreen && !turnController.drawLostPlayerGUI && Input.GetKey(KeyCode.Escape)) {
			if (!pauseMenu) {
				// Time is frozen only in single-player games; in network games the pause flag just
				// shows the overlay.
				if (turnController.GetSPStart ()) {
					Time.timeScale = 0f;
				}
				pauseMenu = true;
			}
		}
		else {
			if (! PlayerPrefs.HasKey("profile_name") && ! profileMenu) {
				profileMenu = true;
			}
		}
	}
	
	/// <summary>
	/// Clears co-op team data and the game label; DrawMPSettings calls it every frame before
	/// reapplying the current selection.
	/// </summary>
	void ResetCoop () {
		coopPlayers = 0;
		coopTeamsPlayers = new List<int>();
		coopTeamsPlayersStr = new List<string>();
		coopGameName = "Co-op";
	}
	
	/// <summary>
	/// Entry point for all drawing; outside play it shows the profile prompt or the current menu
	/// screen, and in play it shows the pause button or pause menu.
	/// </summary>
	void OnGUI () {
		if (choosedAction != 1000) {
			if (profileMenu) {
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;
				// 450x200 box centred on screen; 450/2 is integer math, giving a left edge 225
				// pixels left of centre.
				GUILayout.BeginArea(new Rect(Screen.width/2-450/2, Screen.height/2-100, 450, 200), deckController.scrollStyle);
					GUILayout.BeginHorizontal();
						GUILayout.Label("Create profile");
					GUILayout.EndHorizontal();
					GUILayout.Space(20);
					GUILayout.BeginHorizontal(deckController.scrollStyle);
						GUILayout.Label("Name:");
						// Name input is capped at 10 characters.
						profileName = GUILayout.TextField(profileName, 10);
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
						Event e = Event.current;
						// Return is read from the current event on every OnGUI pass, so pressing
						// it saves just like clicking Save.
						if(GUILayout.Button("Save") || e.keyCode == KeyCode.Return) {
							// An empty name is never saved, so the prompt stays open until
							// something is typed.
							if (profileName != string.Empty) {
								PlayerPrefs.SetString("profile_name", profileName);
								// The first profile also gets one starter deck, numbered one past
								// the current deck count (1 when no decks exist).
								int playerDecks = PlayerPrefs.GetInt("PlayerDecks");
								int deckKey = playerDecks + 1;
								
								string[] heroNames = new string[4] { "erghar", "therius", "rothal", "arkvahl" };
								
								
								
								PlayerPrefs.SetInt("PlayerDecks", deckKey);
								// The starter deck's hero is chosen at random from the four hero
								// keys that DrawPlayersDecks can map to portraits.
								PlayerPrefs.SetString("dhero_" + deckKey, heroNames[Random.Range(0, heroNames.Length)]);
								
								
								Texture[] tempCards = deckController.cards;
								List<Texture> chooseFrom = new List<Texture>();
								// Fills maxCards slots with distinct random cards by re-rolling
								// any card already picked. This needs deckController.cards to hold
								// at least maxCards distinct textures, or the retry loop cannot
								// finish.
								for (int i = 0; i < deckController.maxCards; i++) {
									int cardIndex = Random.Range (0, tempCards.Length);
									while (chooseFrom.Contains(tempCards[cardIndex])) {
										cardIndex = Random.Range (0, tempCards.Length);
									}
									
									// Card slots are stored by texture name, which
									// DrawPlayersDecks later matches against deckController.cards.
									PlayerPrefs.SetString("dhero_" + deckKey + "_c" + i, tempCards[cardIndex].name);
									chooseFrom.Add(tempCards[cardIndex]);
								}
								
								
								// Writes prefs to disk before the prompt closes; from then on
								// Update no longer reopens it because "profile_name" exists.
								PlayerPrefs.Save();
								profileMenu = false;
							}
						}
					GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
			}
			else {
				
				// The menu's scene object is shown only while a menu screen is up and hidden again
				// in play.
				if (mainMenuBlock) {
					mainMenuBlock.SetActive(true);
				}
				
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;
				if (choosedAction == 0) {
					// Main menu
					
					DrawDefaultMenu();
				}
				else if (choosedAction == 1) {
					// Multiplayer start
					
					DrawMPSettings();
				}
				else if (choosedAction == 2) {
					// Edit Decks
					
					DrawDecksEdit();
				}
				else if (choosedAction == 4) {
					// Singleplayer start
					
					DrawSPSettings();
				}
				else if (choosedAction == 21) {
					// Create/Edit Deck
					
					DrawNewDeck ();
				}
				
				
				// The deck picker draws on top of whichever settings screen asked for it.
				if (drawPlayersDecks) {
					// Draws decks for playing
					
					DrawPlayersDecks ();
				}
			}
		}
		else {
			// In play the menu scene object is hidden every frame.
			if (mainMenuBlock) {
				mainMenuBlock.SetActive(false);
			}
			
			if (pauseMenu) {
				
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;
				GUILayout.BeginArea(new Rect(Screen.width/2-450/2, Screen.height/2-100, 450, 200), deckController.scrollStyle);
					GUILayout.BeginHorizontal();
						GUILayout.Label("Pause menu");
					GUILayout.EndHorizontal();
					GUILayout.Space(20);
					GUILayout.BeginHorizontal(deckController.scrollStyle);
						if(GUILayout.Button("Continue game")) {
							pauseMenu = false;
							// Restores normal time only if single player had frozen it.
							if (turnController.GetSPStart ()) {
								Time.timeScale = 1f;
							}
						}
						if (GUILayout.Button ("Exit game")) {
							// Time.timeScale carries over a scene load, so it is reset before
							// reloading or the reloaded menu would stay frozen.
							if (turnController.GetSPStart ()) {
								Time.timeScale = 1f;
							}
							// Leaves the network game and master server listing, then reloads the
							// current scene to return to the menu.
							Network.Disconnect();
							MasterServer.UnregisterHost();
							Application.LoadLevel(Application.loadedLevel);
						}
					GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
			else {
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;
				// Small pause button anchored 95 pixels from the right and 50 from the bottom.
				GUILayout.BeginArea(new Rect(Screen.width-95, Screen.height-50, 90, 45), deckController.scrollStyle);
					GUILayout.BeginHorizontal();
						if(GUILayout.Button("pause")) {
							if (turnController.GetSPStart ()) {
								Time.timeScale = 0f;
							}
							pauseMenu = true;
						}
					GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
		
		
	}
	
	
	/// <summary>
	/// Main menu buttons stacked in reference coordinates, one button height plus spacing apart.
	/// </summary>
	void DrawDefaultMenu () {
		
		SetMatrix();
		// At the defaults (30 + 10) each row is 40 units lower; Quit uses margin*4, leaving one
		// empty row above it.
		float margin = buttonHeight+buttonSpace;
		if(GUI.Button(new Rect(mainMenuStartX,mainMenuStartY,buttonWidth,buttonHeight), "Singleplayer", mainMenuStyle)) {
			choosedAction = 4;
		}
		if (GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+margin,buttonWidth,buttonHeight), "Multiplayer", mainMenuStyle)) {
			choosedAction = 1;
		}
		if(GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+margin*2,buttonWidth,buttonHeight), "Create/Edit Deck", mainMenuStyle)) {
			choosedAction = 2;
		}
		if (GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+margin*4,buttonWidth,buttonHeight), "Quit", mainMenuStyle)) {
			Application.Quit();
		}
		RestoreMatrix();
	}
	
	/// <summary>
	/// Single-player setup, with the back button in scaled reference space and the rest in a layout
	/// area on the right 70% of the screen.
	/// </summary>
	void DrawSPSettings () {
		SetMatrix();
		DrawBackButton(0);
		RestoreMatrix();
		
		// GUIStyle is a class, so this changes the shared skin's label style and not a copy; later
		// labels drawn with that skin are also left-aligned.
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		
		// Ratio of actual to reference width, e.g. 1920/1280 = 1.5.
		float scaleP = Screen.width/originalWidth;
		float horizontalWidth = 120*scaleP;
		float verticalWidth = 30*scaleP;
		float scrollbarWidth = 5*scaleP;
		float scrollContainerWidth = 160*scaleP;
		// Panel starts 10 pixels past the left 30% of the screen and stops 10 pixels short of the
		// right edge.
		float menuAreaX = Screen.width*0.3f+10f;
		float menuAreaY = 10;
		float menuAreaWidth = Screen.width-menuAreaX-10f;
		
		GUILayout.BeginArea(new Rect(menuAreaX, menuAreaY, menuAreaWidth, Screen.height-20), deckController.scrollStyle);
		if (! drawPlayersDecks) {
			// Mode choices appear only while not connected as client or server.
			if (!Network.isClient && !Network.isServer) {
				// Create new network
				GUILayout.BeginHorizontal();
					GUILayout.Label("Choose mode");
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal(deckController.scrollStyle);
					selectedSPGridInt = GUILayout.SelectionGrid (selectedSPGridInt, spGridGames, 1);
				GUILayout.EndHorizontal();
				
				if (selectedSPGridInt != 2) {
					if (selectedSPGridInt == 0) {
						GUILayout.BeginHorizontal ();
							GUILayout.Label ("Difficulty");
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal (deckController.scrollStyle);
							selectedDifficulty = GUILayout.SelectionGrid (selectedDifficulty, spDificulties, 1);
						GUILayout.EndHorizontal ();
						
						GUILayout.Space (5);
						GUIStyle startGameButtonStyle = new GUIStyle (GUI.skin.button);
						startGameButtonStyle.normal.textColor 	= Color.green;
						startGameButtonStyle.hover.textColor 	= Color.green;
						// Without a chosen deck the button opens the deck picker, which sets
						// selectedDeck once a deck is clicked.
						if (selectedDeck != string.Empty) {
							GUILayout.BeginHorizontal (deckController.scrollStyle);
								if (GUILayout.Button ("Start game", startGameButtonStyle)) {
									
									networkManager.SpawnSPPlayer (0);
									// Deathmatch adds three AI bots; difficulty index 0-2 is
									// passed as 1-3.
									networkManager.SpawnAISPBots (3, selectedDifficulty + 1);
									
									networkManager.spMode = "dm";
									// Marks the game as single player, which Update and the pause
									// menu check before freezing time.
									turnController.SetSPStart (true);
	
								}
							GUILayout.EndHorizontal ();
						}
						else {
							GUILayout.BeginHorizontal (deckController.scrollStyle);
								if (GUILayout.Button ("Choose deck", startGameButtonStyle)) {
									drawPlayersDecks = true;
									chooseFromDecks = true;
								}
							GUILayout.EndHorizontal ();
						}
					}
					else if (selectedSPGridInt == 1) {
						
	
						
						GUIStyle startGameButtonStyle = new GUIStyle (GUI.skin.button);
						startGameButtonStyle.normal.textColor 	= Color.green;
						startGameButtonStyle.hover.textColor 	= Color.green;
						if (selectedDeck != string.Empty) {
	
							GUILayout.BeginHorizontal (deckController.scrollStyle);
								if (GUILayout.Button ("Start game", startGameButtonStyle)) {
	
									// Horde starts with fixed settings: one bot at difficulty 1.
									networkManager.hordeBotsAmount = 1;
									networkManager.hordeBotsDifficulty = 1;
									networkManager.SpawnSPPlayer (0);
									networkManager.SpawnAISPBots (1, 1);
									
									networkManager.spMode = "horde";
									turnController.SetSPStart (true);
	
								}
							GUILayout.EndHorizontal ();
						}
						else {
							GUILayout.BeginHorizontal (deckController.scrollStyle);
								if (GUILayout.Button ("Choose deck", startGameButtonStyle)) {
									drawPlayersDecks = true;
									chooseFromDecks = true;
								}
							GUILayout.EndHorizontal ();
						}
					}
				}
			}
		}
		GUILayout.EndArea();
		
	}
	
	/// <summary>
	/// Multiplayer screen: create a skirmish or co-op host, and list public hosts to join.
	/// </summary>
	void DrawMPSettings () {
		SetMatrix();
		DrawBackButton(0);
		RestoreMatrix();
		
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		
		float scaleP = Screen.width/originalWidth;
		float horizontalWidth = 120*scaleP;
		float verticalWidth = 30*scaleP;
		float scrollbarWidth = 5*scaleP;
		float scrollContainerWidth = 160*scaleP;
		float menuAreaX = Screen.width*0.3f+10f;
		float menuAreaY = 10;
		float menuAreaWidth = Screen.width-menuAreaX-10f;
		
		GUILayout.BeginArea(new Rect(menuAreaX, menuAreaY, menuAreaWidth, Screen.height-20), deckController.scrollStyle);
			if (! drawPlayersDecks) {
				if (!Network.isClient && !Network.isServer) {
					// Create new network
					GUILayout.BeginHorizontal();
						GUILayout.Label("Create game");
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal(deckController.scrollStyle);
						// Two-column choice; index 0 is skirmish and 1 is co-op.
						selectedMPGridInt = GUILayout.SelectionGrid (selectedMPGridInt, mpGridGames, 2);
					GUILayout.EndHorizontal();
					if (selectedMPGridInt == 0) {
						// Skirmish
						
						// Reset co-op info
						ResetCoop();
						
						turnController.SetCoopMode(false);
						
						GUILayout.Space(5);
						GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label("How many players?");
							selectedSkirmishGridInt = GUILayout.SelectionGrid (selectedSkirmishGridInt, mpSkirmishGames, 3);
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label ("Game name:", labelStyle);
							// Hosted game name is capped at 20 characters.
							gameComment = GUILayout.TextField(gameComment, 20, GUILayout.Width(200));
						GUILayout.EndHorizontal();
						// Grid index 0, 1 or 2 maps to 2, 3 or 4 players.
						if (selectedSkirmishGridInt == 0) {
							players = 2;
						}
						else if (selectedSkirmishGridInt == 1) {
							players = 3;
						}
						else if (selectedSkirmishGridInt == 2) {
							players = 4;
						}
						if (players > 1) {
							GUIStyle startGameButtonStyle = new GUIStyle (GUI.skin.button);
							startGameButtonStyle.normal.textColor 	= Color.green;
							startGameButtonStyle.hover.textColor 	= Color.green;
							
							GUILayout.BeginHorizontal(deckController.scrollStyle);
								if (GUILayout.Button ("Create game", startGameButtonStyle)) {
									// Hands the player count, "Skirmish" mode label and game name
									// to the network manager.
									networkManager.PrepareMpGame (players, "Skirmish", gameComment);
	
								}
							GUILayout.EndHorizontal();
						}
					}
					else if (selectedMPGridInt == 1) {
						// Co-op
						
						// Set back to zero after skirmish
						ResetCoop();

						turnController.SetCoopMode(true);
						GUILayout.Space(5);

						
						GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label ("Game Type");
							selectedCoopGridInt = GUILayout.SelectionGrid (selectedCoopGridInt, mpCoopGames, 3);
						GUILayout.EndHorizontal();
						
						GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label ("Game name:", labelStyle);
							gameComment = GUILayout.TextField(gameComment, 20, GUILayout.Width(200));
						GUILayout.EndHorizontal();
						
						// Team layouts map to totals of 3 (1 vs 2) or 4 (2 vs 2 and 1 vs 3); since
						// ResetCoop ran just before, the values come from this frame's selection.
						if (selectedCoopGridInt == 0) {
							coopGameName = "1vs2 Co-op";
							coopPlayers = 3;
						}
						 
						if (selectedCoopGridInt == 1) {
							coopGameName = "2vs2 Co-op";
							coopPlayers = 4;
						}
						 
						if (selectedCoopGridInt == 2) {
							coopGameName = "1vs3 Co-op";
							coopPlayers = 4;
						}
						
						// Only true once a layout set coopPlayers above zero, which the three
						// branches above always do for indexes 0-2.
						if (coopPlayers > 2) {
							GUIStyle startGameButtonStyle = new GUIStyle (GUI.skin.button);
							startGameButtonStyle.normal.textColor 	= Color.green;
							startGameButtonStyle.hover.textColor 	= Color.green;
							
							GUILayout.BeginHorizontal(deckController.scrollStyle);
								if (GUILayout.Button ("Create " + coopGameName, startGameButtonStyle)) {
									networkManager.PrepareMpGame (coopPlayers, coopGameName, gameComment);
									
								}
							GUILayout.EndHorizontal();
						}
					}
				}
			}
		// Host list is shown only while unconnected, inside the same layout area as the create
		// controls.
		if (!Network.isClient && !Network.isServer) {
			GUILayout.Space(20);
			GUILayout.BeginHorizontal();
				GUILayout.Label("Public hosts");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal(deckController.scrollStyle);
				// Scrollbar width is 3% of screen width, e.g. about 38 pixels at 1280.
				GUI.skin.verticalScrollbar.fixedWidth = Screen.width*0.03f;
				GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width*0.03f;
				scrollHosts = GUILayout.BeginScrollView (scrollHosts);
				// Requests a fresh host list on every GUI pass; rows draw from whatever hostData
				// holds at the time.
				networkManager.RefreshHostList();
				if (networkManager.hostData != null && networkManager.hostData.Length > 0) {
					for (int i = 0; i < networkManager.hostData.Length; i++) {
						GUILayout.Space(2);
						GUILayout.BeginHorizontal(deckController.scrollStyle);
							GUILayout.Label(networkManager.hostData[i].gameName);
							GUILayout.Label(networkManager.hostData[i].connectedPlayers + "/" + networkManager.hostData[i].playerLimit);
							GUILayout.Label(networkManager.hostData[i].comment);
							// Join is offered only while connected players are below the limit,
							// e.g. 3/4 shows Join and 4/4 shows Full.
							if (networkManager.hostData[i].connectedPlayers < networkManager.hostData[i].playerLimit) {
								if (GUILayout.Button ("Join")) {
									networkManager.JoinGame(networkManager.hostData[i]);
								}
							}
							else {
								GUILayout.Label("Full");
							}
						GUILayout.EndHorizontal();
					}
				}
				GUILayout.EndScrollView();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Deck list screen in edit mode; with the picker flags clear, clicking a deck opens it for
	/// editing.
	/// </summary>
	void DrawDecksEdit () {
		SetMatrix();
		DrawBackButton(0);
		// Disable 3D models
		deckController.GUIHeroes.SetActive(false);
		deckController.deckChoosedHero.gameObject.SetActive(false);
		deckController.deckChoosedHeroElement.gameObject.SetActive(false);
		// Called between SetMatrix and RestoreMatrix; it restores the matrix itself and scales
		// again before returning.
		DrawPlayersDecks ();
		if (GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+buttonHeight+buttonSpace,buttonWidth,buttonHeight), "New deck", mainMenuStyle)) {
			choosedAction = 21;
		}
		RestoreMatrix();
	}
	
	/// <summary>
	/// Draws every saved deck as a hero portrait, an action button and its card images, in a scroll
	/// view; clicks open the editor or choose the deck depending on the picker flags.
	/// </summary>
	void DrawPlayersDecks () {
		// Make sure player has decks in his arsenal
		if (deckController.HaveDeck()) {
			// The list is laid out in real pixels, so any reference scaling set by the caller is
			// removed first.
			RestoreMatrix();
			float scaleP = Screen.width/originalWidth;
			int rows = 3;
			float deckAreaH = 200*scaleP;
			float deckAreaW = 250*scaleP;
			float vertMargin = 10*scaleP;

			float entryW = deckAreaH+vertMargin;
			
			
			float deckBoxWidth = 850*scaleP;
			float deckBoxHeight = Screen.height - 20;
			
			// Centres the box near the right part of the screen; at 1280 wide this is 384 - 425 +
			// 445 = 404 pixels from the left.
			float deckBoxLeft = Screen.width*0.3f-deckBoxWidth/2+445*scaleP;
			float deckBoxTop = 10f;
			
			GUI.skin.verticalScrollbar.fixedWidth = Screen.width*0.03f;
			GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width*0.03f;
			// Content height is one 250-unit slot per stored deck number, e.g. 3 decks at scale 1
			// give 750 pixels, deleted ones included.
			scrollPositionDecks = GUI.BeginScrollView (new Rect(deckBoxLeft, deckBoxTop, deckBoxWidth, deckBoxHeight), scrollPositionDecks, new Rect(0, 0, deckBoxWidth - 30, deckAreaW*PlayerPrefs.GetInt("PlayerDecks")));
			
			// Go through all saved decks
			for (int i = 1; i <= PlayerPrefs.GetInt("PlayerDecks"); i++) {
				
				int key = i;
				string heroKey = PlayerPrefs.GetString("dhero_" + key);
				
				// Draw deck if there is any
				if (heroKey != string.Empty) {
					int heroIndex = 0;
					// Choose hero
					if (heroKey == "erghar") {
						heroIndex = 0;
					}
					else if (heroKey == "therius") {
						heroIndex = 1;
					}
					else if (heroKey == "rothal") {
						heroIndex = 2;
					}
					else if (heroKey == "arkvahl") {
						heroIndex = 3;
					}
					
					GUILayout.BeginHorizontal(deckController.scrollStyle);
											
						GUILayout.Space(20*scaleP);
						// Hero container
						GUILayout.BeginVertical();
							GUILayout.Space(10*scaleP);
							if (GUILayout.Button(deckController.heroesTextures[heroIndex], mainMenuStyle, GUILayout.Width(120*scaleP), GUILayout.Height(160*scaleP))) {
								// With both flags clear the click opens the editor; otherwise it
								// picks the deck for play and closes the picker.
								if (! chooseFromDecks && ! drawPlayersDecks) {
									deckController.EditDeck(key.ToString(), heroKey);
									choosedAction = 21;
								}
								else {
									selectedDeck = key.ToString();
									chooseFromDecks = false;
									drawPlayersDecks = false;
								}
							}
							GUILayout.Space(10*scaleP);
						GUILayout.EndVertical();
						GUILayout.Space(60*scaleP);
							// Edit button
							// Memory to remember which deck to edit
							
							GUILayout.BeginVertical();
							GUILayout.Space(10*scaleP);
							if (! chooseFromDecks && ! drawPlayersDecks) {
								if (GUILayout.Button("edit", mainMenuStyle, GUILayout.Width(buttonWidth*scaleP), GUILayout.Height(buttonHeight*scaleP))) {
									deckController.EditDeck(key.ToString(), heroKey);
									choosedAction = 21;
								}
							}
							else {
								if (GUILayout.Button("choose", mainMenuStyle, GUILayout.Width(buttonWidth*scaleP), GUILayout.Height(buttonHeight*scaleP))) {
									selectedDeck = key.ToString();
									chooseFromDecks = false;
									drawPlayersDecks = false;
								}
							}
							GUILayout.Space(15*scaleP);
							//Card container
							GUILayout.BeginHorizontal();
								for (int j = 0; j < deckController.maxCards; j++) {
									string currentCard = PlayerPrefs.GetString("dhero_" + key + "_c" + j);
									// Draw found cards
									for (int k = 0; k < deckController.cards.Length; k++) {
										if ( currentCard != null && deckController.cards[k] != null && currentCard == deckController.cards[k].name) {
											if (GUILayout.Button(deckController.cards[k], mainMenuStyle, GUILayout.Width(120*scaleP), GUILayout.Height(120*scaleP))) {
													
												if (! chooseFromDecks && ! drawPlayersDecks) {
													deckController.EditDeck(key.ToString(), heroKey);
													choosedAction = 21;
												}
												else {
													selectedDeck = key.ToString();
													chooseFromDecks = false;
													drawPlayersDecks = false;
												}
											}
											break;
										}
									}
								}
							GUILayout.EndHorizontal();
							GUILayout.EndVertical();
						// Large trailing space pushes each row's contents to the left.
						GUILayout.Space(1000);
					GUILayout.EndHorizontal();
					GUILayout.Space(1);
				}
			}
			GUI.EndScrollView();
			// Puts reference scaling back on for the rest of the caller's drawing.
			SetMatrix();
		}	
	}
	
	/// <summary>
	/// Deck editor in two steps: hero choice first, then card choice once deckController.drawCards
	/// is set.
	/// </summary>
	void DrawNewDeck () {
		SetMatrix();
		
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;

		
		if (! deckController.drawCards) {
			// Draw hero choose
			DrawBackButton (2);
			GUI.Label (new Rect (mainMenuStartX, mainMenuStartY + buttonHeight+buttonSpace, buttonWidth, buttonHeight), "Please choose your hero");
			RestoreMatrix();
			deckController.DrawHeroes ();
			// Runs on every frame of hero choice, so deck values stay cleared until a hero moves
			// the editor to the card step.
			deckController.Reset();				// Reset deck values
			SetMatrix();
		}
		else {
			// Draw deckinfo
			DrawBackButton(21);
			GUI.Label (new Rect (mainMenuStartX, mainMenuStartY, buttonWidth, buttonHeight*7), "Now select 5 cards to your deck. You can't have same card in the deck. Tap on card will add that card to your deck. To remove card from deck, simply tap on card in your deck.");
			// Save and Delete appear only when the deck holds exactly maxCards cards.
			if (deckController.reservedCards.Count == deckController.maxCards) {
				if(GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+235,buttonWidth,buttonHeight), "Save Deck", mainMenuStyle)) {
					deckController.drawCardInfoIndex = 0;
					// An empty editingDeckKey means a new deck, which takes the next number after
					// the stored count.
					if (deckController.editingDeckKey == string.Empty) {
						int playerDecks = PlayerPrefs.GetInt("PlayerDecks");
						int deckKey = playerDecks + 1;
						
						PlayerPrefs.SetInt("PlayerDecks", deckKey);
						PlayerPrefs.SetString("dhero_" + deckKey, deckController.choosedHero);
						for (int i = 0; i < deckController.reservedCards.Count; i++) {
							PlayerPrefs.SetString("dhero_" + deckKey + "_c" + i, deckController.reservedCards[i].name);
						}
					}
					else {
						// editingDeckKey is used both as the deck's hero key and as the prefix of
						// its card keys.
						PlayerPrefs.SetString(deckController.editingDeckKey, deckController.choosedHero);
						for (int i = 0; i < deckController.reservedCards.Count; i++) {
							PlayerPrefs.SetString(deckController.editingDeckKey + "_c" + i, deckController.reservedCards[i].name);
						}
					}
					PlayerPrefs.Save();
					deckController.Reset();
					choosedAction = 2;
				}
				// If we are deditng, draw button to delete deck
				if (deckController.editingDeckKey != string.Empty && GUI.Button(new Rect(mainMenuStartX,mainMenuStartY+235+(buttonHeight+buttonSpace),buttonWidth,buttonHeight), "Delete Deck", mainMenuStyle)) {
					deckController.drawCardInfoIndex = 0;
					// Removes only the hero key and the card keys for the slots now reserved; the
					// deck count is unchanged, and the list then skips this number because its
					// hero key is gone.
					PlayerPrefs.DeleteKey(deckController.editingDeckKey);
					for (int i = 0; i < deckController.reservedCards.Count; i++) {
						PlayerPrefs.DeleteKey(deckController.editingDeckKey + "_c" + i);
					}
					PlayerPrefs.Save();
					deckController.Reset();
					choosedAction = 2;
				}
			}
			// Card picking is drawn unscaled, then scaling is applied again for the final restore.
			RestoreMatrix();
			deckController.DrawCards ();
			SetMatrix();
		}
		RestoreMatrix();
	}
		
	/// <summary>
	/// Draws Back at the top menu position; a click resets screen state, moves to backAction and
	/// leaves any network session.
	/// </summary>
	void DrawBackButton (int backAction) {
		if(GUI.Button(new Rect(mainMenuStartX,mainMenuStartY,buttonWidth,buttonHeight), "Back", mainMenuStyle)) {
			deckController.drawCardInfoIndex = 0;
			// From the deck editor, editing an existing deck always returns to the deck list,
			// while a new deck keeps the given target; both reset the deck controller.
			if (backAction == 2 || backAction == 21) {
				if (deckController.editingDeckKey != string.Empty) {
					backAction = 2;
				}
				deckController.Reset();
			}
			// Going back to menu, no coop
			else if (backAction == 0) {
				turnController.SetCoopMode(false);
			}
			
			choosedAction = backAction;
			deckController.GUIHeroes.SetActive(false);
			deckController.HideHeroInfoTab();
			deckController.drawHeroInfo = string.Empty;
			chooseFromDecks = false;
			drawPlayersDecks = false;
			// Disconnect from network
			if (Network.isServer || Network.isClient) {
				networkManager.Disconnect ();
			}
		}
	}

	/// <summary>
	/// Scales the GUI so reference coordinates fill the real screen, e.g. 1920x1080 gives 1.5, and
	/// a 250x30 button at (10,200) draws as 375x45 at (15,300).
	/// </summary>
	void SetMatrix () {
		scale.x = Screen.width/originalWidth;
		scale.y = Screen.height/originalHeight;
		scale.z = 1;
		// Saves the current matrix first; calling twice without RestoreMatrix would save the
		// scaled matrix and lose the original.
		svMat = GUI.matrix;
		
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
	}
	
	/// <summary>
	/// Puts back the matrix saved by the latest SetMatrix.
	/// </summary>
	void RestoreMatrix() {
		GUI.matrix = svMat;	
	}
}
