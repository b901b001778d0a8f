/*
 * Drives the in-match HUD and input. Each frame it scales the help text, sizes the per-player
 * attack positions to the hero count, shows the help background while a game is played, and moves
 * the camera on arrow or A/D keys. OnGUI draws the end-turn button for the hero in player and
 * writes prompts to helpText.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public TurnController turnController;
	public Hero player;

	public MainCamera mainCamera;

	public Texture2D cursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;

	// page gui text
	public GUIText helpText;
	public GUITexture helpTextBackground;

	// active heroes on the map
	public int activePlayers = 0;

	// liners
	public Transform tooltip;
	public Bezier[] liners = new Bezier[4];

	// positions for attacks
	public float[] playersAttackPositions = new float[4];

	// project resolution
	public float originalWidth = 1280.0f;
	
	void Update() {
		float ratio = Screen.width / originalWidth;

		// Integer scaling: at 1920 wide, 16 * 150 / 100 gives 24.
		helpText.fontSize = 16 * (int)(ratio * 100) / 100;


		if(turnController != null){
			activePlayers = turnController.heroes.Count;

			// The array is rebuilt only when its length differs from the hero count, giving
			// offsets centred on zero, such as -1.3 and 1.3 for two heroes.
			if(activePlayers == 2 && playersAttackPositions.Length != 2){
				playersAttackPositions = new float[2];
				playersAttackPositions[0] = -1.3f;
				playersAttackPositions[1] = 1.3f;
			}else

			if(activePlayers == 3 && playersAttackPositions.Length != 3){
				playersAttackPositions = new float[3];
				playersAttackPositions[0] = -2.5f;
				playersAttackPositions[1] = 0;
				playersAttackPositions[2] = 2.5f;
			}else

			if(activePlayers == 4 && playersAttackPositions.Length != 4){
				playersAttackPositions = new float[4];
				playersAttackPositions[0] = -3.9f;
				playersAttackPositions[1] = -1.3f;
				playersAttackPositions[2] = 1.3f;
				playersAttackPositions[3] = 3.9f;
			}

			if(turnController.GameIsPlayed()){
				helpTextBackground.gameObject.SetActive(true);
			}else{
				helpTextBackground.gameObject.SetActive(false);
			}
		}
		
		// Camera moves are blocked while a turn resolves or no game is played; the else-if makes
		// left win when both keys go down in the same frame.
		if(Input.GetKeyDown("left") || Input.GetKeyDown("a")){
			if(turnController != null && !turnController.turning && turnController.GameIsPlayed()){
				mainCamera.MoveLeft();
			}
		}else
		if(Input.GetKeyDown("right") || Input.GetKeyDown("d")){
			if(turnController != null && !turnController.turning && turnController.GameIsPlayed()){
				mainCamera.MoveRight();
			}
		}
	}


	
	void OnGUI() {
		// draw game end turn button
		if(player != null && !player.dead && turnController.GameIsPlayed()) {
			// style for gui
			GUI.skin.font = turnController.nm.menuController.guiFont;

			// Prepared and not turning shows the waiting text but stays clickable; prepared and
			// turning hides the button.
			bool buttonState = true;
			int btnType = 0; // 0 end turn, 1 waiting for oponents, 2 turning
			string buttonText = "End turn";
			if(player.prepared && !turnController.turning){
				btnType = 1;
				buttonText = "Waiting for oponents";
			}
			
			if(player.prepared && turnController.turning){
				btnType = 2;
				buttonText = "Turning";
				buttonState = false;
			}
			
			
			// Prompts appear only in the end-turn state: first to play a card, then to pick an
			// opponent.
			if(player.turnCard == null && btnType == 0){
				helpText.text = "Drag and drop one of your turn card";
			}else
			if(player.turnOponent == null && btnType == 0){
				helpText.text = "Now click on your oponent's hero if you will to attack him";
			}else if(btnType == 0){
				helpText.text = string.Empty;
			}else{
				helpText.text = string.Empty;
			}


			// The button is also hidden while nextHordeConfirm is set. Ending a turn with a card
			// charges its cost from concentration, floored at 0, so concentration 3 and cost 5
			// give 0.
			if(!turnController.nextHordeConfirm && buttonState && GUI.Button(new Rect(Screen.width/2 - 100, 40, 200, 30), buttonText)) {
				if(player.turnCard != null){
					turnController.TurnReady();
					turnController.SetConcentration(Mathf.Max(0, player.concentration-player.turnCard.cost), player.tcIndex);
				}else{
					turnController.TurnReady();
				}
			}
		}else{
			helpText.text = string.Empty;
		}
	}
}
