/*
 * Shows a hero's player name as a GUIText that follows a placeholder near the hero, and colours it
 * once the game starts. SetMainHero picks the hero by tcIndex, through a buffered RPC for
 * non-local heroes so every client, later joiners included, resolves the same hero.
 */
using UnityEngine;

public class GuiUserName : MonoBehaviour
{
	string text = string.Empty;

	public Hero mainHero;
	public Transform placeholder;
	
	public TurnController tc;
	
	public float xOffset;
	public float yOffset;
	public float zOffset;
	
	public bool gotColorsAssigned;

	void Start()
	{
		tc = GameObject.Find("TurnController").GetComponent<TurnController>();
	}

	void Update() {
		
		if(mainHero && placeholder){
			Vector3 aux = placeholder.position;
			aux.x += xOffset;
			aux.y += yOffset;
			aux.z += zOffset;
			
			// GUIText is positioned in viewport space, so the offset world point is converted
			// every frame.
			transform.position = Camera.main.WorldToViewportPoint(aux);

			text = mainHero.playerName;

			// The colour is set once: green for the owner's non-bot hero or, in co-op, for the
			// local player's team, and red otherwise.
			if(!gotColorsAssigned && tc && tc.GameIsPlayed()){

				gotColorsAssigned = true;

				if(networkView.isMine && !mainHero.isBot) {
					guiText.color = Color.green;
				}else if(tc.GetCoopStart()){
					if(mainHero.coopTeamIndex == tc.gc.player.coopTeamIndex){
						guiText.color = Color.green;
					}else{
						guiText.color = Color.red;
					}
				}else{
					guiText.color = Color.red;
				}


			}
			
		}else{
			text = string.Empty;
		}
	}

	void OnGUI()
	{
		guiText.text = text;
	}
	
	public void SetMainHero(Hero someHero) {
		if(!someHero.isLocal){
			this.networkView.RPC("SetMainHeroRPC", RPCMode.AllBuffered, someHero.tcIndex);
		}else{
			SetMainHeroLocal(someHero.tcIndex);
		}
	}
	
	[RPC]
	private void SetMainHeroRPC(int heroTcIndex){
		
		if(tc && tc.heroes.Count > 0){
			for(int i = 0; i < tc.heroes.Count; i++){
				if(tc.heroes[i].tcIndex == heroTcIndex){
					mainHero = tc.heroes[i];
					// The placeholder is looked up on the hero's parent; if it is absent, the
					// previous placeholder is kept.
					Transform ph = mainHero.gameObject.transform.parent.transform.FindChild("userNamePlaceHolder");
					if(ph){
						placeholder = ph;
					}
					break;
				}
			}
		}
	}

	private void SetMainHeroLocal(int heroTcIndex){
		
		if(tc && tc.heroes.Count > 0){
			for(int i = 0; i < tc.heroes.Count; i++){
				if(tc.heroes[i].tcIndex == heroTcIndex){
					mainHero = tc.heroes[i];
					Transform ph = mainHero.gameObject.transform.parent.transform.FindChild("userNamePlaceHolder");
					if(ph){
						placeholder = ph;
					}
					break;
				}
			}
		}
	}
}
