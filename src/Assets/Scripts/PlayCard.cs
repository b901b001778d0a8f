// PlayCard: a card in play - its stats, its hero, dragging it onto the drop zone, playing its turn, cooldown.
using UnityEngine;

public class PlayCard : MonoBehaviour {
	public string cardName;
	public int race;
	public int element;
	public int hitpointPower;
	public int defencePower;
	public int coolDown;
	public int cost;
	public int hitChance = 100;

	public int tcIndex = 100; // turn controller index of its hero
	public int deckIndex = 100; // place in its hero's deck
	public Hero mainHero;

	public bool coolDownTrigger = false;
	public int cooledDown = 0;

	public int prepareDrop = 0; // 1: move to the hero's drop zone (a bot's or another player's turn card)
	public Vector3 cardTurnPosition;
	public int turnPhase = 0; // 1: turn starts, 2: moving to the oponent, 3: moving back

	public bool checkRightDrag = false; // witch right dragged in coop mode
	public bool dropZoneThrow = false;
	public Vector3 defaultDropZonePosition;

	private GameController gc;
	private Vector3 defaultPosition;
	private bool dragging = false;
	private float dragZ = 0f;
	private float turnTime = 0f;
	private float turnMoveTime = 0.5f; // seconds to the oponent, and as many back
	private Vector3 turnTarget;
	private bool rightButtonUp = false;
	private Hero coopHero = null; // witch spell target in coop mode
	private Hero reconHero = null; // hero holding this witch's recon resistance

	// witch spells
	private float reconSpell = 25f;
	private int staminaSpell = 25;
	private float assaultSpell = 0.1f;
	private int healingSpell = 50;

	public static class cardRaces {
		public const int Monster = 2; // dragon
		public const int Clerk = 4; // witch
	}

	private void Start() {
		this.gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		this.defaultPosition = transform.position;
	}

	private void Update() {
		if (mainHero == null) {
			JoinHero();
			return;
		}

		// the hero under the mouse checks the released right button this frame, clear it the next one
		if (checkRightDrag) {
			if (rightButtonUp) {
				checkRightDrag = false;
				rightButtonUp = false;
			}
			else if (Input.GetMouseButtonUp(1)) {
				rightButtonUp = true;
			}
		}

		if (coolDownTrigger && cooledDown > coolDown) { // the turn it was played in counted one
			SetCoolDownTrigger(false);
		}

		if (prepareDrop == 1) {
			prepareDrop = 0;
			if (mainHero.dropZone != null) {
				transform.position = mainHero.dropZone.transform.position;
			}
		}

		if (turnPhase > 0) {
			PlayTurn();
		}
	}

	private void JoinHero() {
		if (tcIndex != 100 && gc != null) {
			for (int i=0; i<gc.turnController.heroes.Count; i++) {
				Hero hero = gc.turnController.heroes[i];
				if (hero != null && hero.tcIndex == tcIndex) {
					mainHero = hero;
					if (!mainHero.mainCards.Contains(this)) {
						mainHero.mainCards.Add(this);
					}
					break;
				}
			}
		}
	}

	public int GetHitChance() {
		return hitChance;
	}

	public void SetTcIndex(int index) {
		this.networkView.RPC("SetTcIndexRPC", RPCMode.AllBuffered, index);
	}

	[RPC]
	private void SetTcIndexRPC(int index) {
		this.SetTcIndexLocal(index);
	}

	public void SetTcIndexLocal(int index) {
		this.tcIndex = index;
	}

	public void SetDeckIndex(int index) {
		this.networkView.RPC("SetDeckIndexRPC", RPCMode.AllBuffered, index);
	}

	[RPC]
	private void SetDeckIndexRPC(int index) {
		this.SetDeckIndexLocal(index);
	}

	public void SetDeckIndexLocal(int index) {
		this.deckIndex = index;
	}

	public void BackToDefaultPos() {
		transform.position = defaultPosition;
		prepareDrop = 0;
		coopHero = null;
		if (reconHero != null) {
			reconHero.DecreaseReconResistance(reconSpell);
			reconHero = null;
		}
	}

	// ------- turn
	private void PlayTurn() {
		if (turnPhase == 1) {
			if (mainHero.turnOponent != null) {
				turnTarget = mainHero.turnOponent.transform.position;
				turnTime = 0f;
				turnPhase = 2;
			}
			else {
				FinishTurn();
			}
		}
		else if (turnPhase == 2) { // to the oponent
			turnTime += Time.deltaTime;
			transform.position = Vector3.Lerp(cardTurnPosition, turnTarget, turnTime / turnMoveTime);
			if (turnTime >= turnMoveTime) {
				Hero oponent = mainHero.turnOponent;
				if (oponent != null) {
					oponent.ShowAttack(gc.turnController.TurnPrediction(oponent.tcIndex, mainHero.tcIndex).ToString());
				}
				turnTime = 0f;
				turnPhase = 3;
			}
		}
		else if (turnPhase == 3) { // and back
			turnTime += Time.deltaTime;
			transform.position = Vector3.Lerp(turnTarget, cardTurnPosition, turnTime / turnMoveTime);
			if (turnTime >= turnMoveTime) {
				FinishTurn();
			}
		}
	}

	private void FinishTurn() {
		turnPhase = 0;
		if (race == cardRaces.Clerk) {
			CastSpell();
		}
		mainHero.EndTurn();
	}

	// on every copy: recon and assault act where the host computes damage; stamina and healing send themselves on
	private void CastSpell() {
		Hero target = mainHero;
		if (coopHero != null && !coopHero.dead) {
			target = coopHero;
		}

		if (element == 1) { // recon
			target.AdjustReconResistance(reconSpell);
			reconHero = target;
		}
		else if (element == 2 && mainHero.networkView.isMine) { // stamina
			target.SetConcentrate(target.concentration + staminaSpell);
		}
		else if (element == 3) { // assault
			for (int i=0; i<target.mainCards.Count; i++) {
				target.mainCards[i].AdjustAssault(assaultSpell);
			}
		}
		else if (element == 4 && mainHero.networkView.isMine) { // healing
			target.SetHealth(Mathf.Min(target.defaultHealth, target.health + healingSpell));
		}
	}

	public void ChangeCoopHero(Hero ally) {
		if (ally != null && !ally.dead && mainHero != null && ally.coopTeamIndex == mainHero.coopTeamIndex) {
			networkView.RPC("ChangeCoopHeroRPC", RPCMode.All, ally.tcIndex);
		}
		checkRightDrag = false;
	}

	[RPC]
	private void ChangeCoopHeroRPC(int allyTcIndex) {
		coopHero = gc.turnController.heroes.Find(h => h != null && h.tcIndex == allyTcIndex);
	}

	// ------- cooldown
	public void SetCoolDownTrigger(bool trigger) {
		this.coolDownTrigger = trigger;
		this.cooledDown = 0;
		if (trigger) {
			TurnOffCard();
		}
		else if (mainHero == null || !mainHero.isBot) {
			TurnOnCard();
		}
	}

	public void AdjustAssault(float add) {
		this.hitpointPower += Mathf.RoundToInt(this.hitpointPower * add);
	}

	public void TurnOffCard() {
		renderer.enabled = false;
		collider.enabled = false;
	}

	public void TurnOnCard() {
		renderer.enabled = true;
		collider.enabled = true;
	}

	// ------- mouse events
	private bool CanDrag() {
		return mainHero != null && mainHero == gc.player && networkView.isMine && !coolDownTrigger && renderer.enabled
			&& gc.turnController.GameIsPlayed() && !gc.turnController.turning && !mainHero.prepared;
	}

	private void OnMouseDown() {
		if (CanDrag()) {
			dragging = true;
			dragZ = Camera.main.WorldToScreenPoint(transform.position).z;
			mainHero.dropZone.SetActive(true);
		}
	}

	private void OnMouseDrag() {
		if (dragging) {
			Vector3 mouse = Input.mousePosition;
			mouse.z = dragZ;
			transform.position = Camera.main.ScreenToWorldPoint(mouse);
		}
	}

	private void OnMouseUp() {
		if (dragging) {
			dragging = false;
			if (dropZoneThrow) {
				transform.position = defaultDropZonePosition;
				if (mainHero.turnCard != null && mainHero.turnCard != this) {
					mainHero.turnCard.BackToDefaultPos();
				}
				mainHero.SetTurnCard(deckIndex);
			}
			else {
				BackToDefaultPos();
				if (mainHero.turnCard == this) {
					mainHero.SetTurnCard(100);
				}
			}
			mainHero.dropZone.SetActive(false);
			dropZoneThrow = false;
		}
	}

	private void OnMouseOver() {
		// coop: right press on own witch, then release it over an ally (Hero.OnMouseOver)
		if (Input.GetMouseButtonDown(1) && race == cardRaces.Clerk && mainHero != null && mainHero == gc.player && networkView.isMine
			&& gc.turnController.GetCoopMode() && gc.turnController.GameIsPlayed() && !gc.turnController.turning) {
			checkRightDrag = true;
			rightButtonUp = false;
		}
	}
}
