using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static World;

public class CardTests {
	/// <summary>
	/// Null when the player's hand holds no card of that name.
	/// </summary>
	static PlayCard Card(string name) { return Player.mainCards.Find(c => c.cardName == name); }

	// the player's deck and easy bots, dealt as the menu deals them; no game started
	public static World Table(string cards, string hero = "rothal", int bots = 1) {
		// The deck text names its hero rothal, so this swaps in the wanted hero; the default
		// leaves it unchanged.
		World w = new World(World.Deck(cards.Split(' ')).Replace("rothal", hero));
		NetworkManager nm = World.Find<NetworkManager>();
		nm.menuController.selectedDeck = "1";
		nm.SpawnSPPlayer(0);
		nm.SpawnAISPBots(bots, 1);
		// Waits until the player and every bot hold five cards with classes set, because the tests
		// read cards straight after.
		w.Until(() => Tc.heroes.Count == 1 + bots && Tc.heroes.TrueForAll(h => h.mainCards.Count == 5 && h.classesInitialized));
		return w;
	}

	static void PlayTurn(World w, PlayCard card) {
		// Cleared first so the wait below stands for this turn's end, not an earlier one.
		Player.SetLocalTurnDone(false);
		Player.SetTurnCard(card.deckIndex);
		Player.StartTurn();
		w.Until(() => Player.GetLocalTurnDone(), 5);
	}

	[Fact]
	public void CardDroppedOnTheDropZoneIsTheTurnCardAndOneDroppedElsewhereGoesBack() {
		World w = new World(World.Deck(GameTests.Cards.Split(' ')));
		w.StartGame("deathmatch", "easy");
		PlayCard dragon = Card("FireDragon"), wolf = Card("AirWolf");
		Vector3 wolfPlace = wolf.transform.position;
		w.Do("drag " + World.Id(dragon) + " dropZone");
		Assert.Equal(dragon, Player.turnCard);
		Assert.Equal(Player.dropZone.transform.position, dragon.transform.position);
		Assert.False(Player.dropZone.activeSelf);
		// A hero is not the drop zone, so the wolf goes back and the dragon stays the turn card.
		w.Do("drag " + World.Id(wolf) + " " + World.Id(Bot));
		Assert.Equal(wolfPlace, wolf.transform.position);
		Assert.Equal(dragon, Player.turnCard);
		w.Do("drag " + World.Id(wolf) + " dropZone");
		Assert.Equal(wolf, Player.turnCard);
		// A newer drop replaces the turn card and the dragon leaves the zone.
		Assert.NotEqual(Player.dropZone.transform.position, dragon.transform.position);
	}

	[Fact]
	public void AttackTurnShowsThePredictedDamageOverTheOponentAndEndsTheTurn() {
		World w = Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch");
		PlayCard wolf = Card("AirWolf");
		Player.SetTurnOponent(Bot);
		Player.SetTurnCard(wolf.deckIndex);
		// Read before the turn starts, while both heroes are as the turn finds them.
		int damage = Tc.TurnPrediction(Bot.tcIndex, Player.tcIndex);
		Vector3 place = wolf.transform.position;
		Player.StartTurn();
		w.Until(() => World.Find<AttackText>() != null, 2);
		Assert.Contains("/attackText: -" + damage, w.host.Screen());
		w.Until(() => Player.GetLocalTurnDone(), 5);
		// After the turn the card is back in its place with its phase reset to 0.
		Assert.Equal(place, wolf.transform.position);
		Assert.Equal(0, wolf.turnPhase);
	}

	[Fact]
	public void WitchSpellsRaiseResistanceStaminaAssaultAndHealth() {
		World w = Table("AirWitch EarthWitch FireWitch WaterWitch AirWolf");
		// The test expects the +25 to hold only until HandleUserDeadLocal ends the turn.
		float resistance = Player.reconResistance;
		PlayTurn(w, Card("AirWitch"));
		Assert.Equal(resistance + 25, Player.reconResistance);
		Tc.HandleUserDeadLocal();
		Assert.Equal(resistance, Player.reconResistance);

		// 50 plus the earth witch's 25 gives 75.
		Player.SetConcentrate(50);
		PlayTurn(w, Card("EarthWitch"));
		Assert.Equal(75, Player.concentration);

		PlayTurn(w, Card("FireWitch"));
		// AirWolf's attack power is 50 in the deck screen, so 55 shows the raise.
		Assert.Equal(55, Card("AirWolf").hitpointPower);

		// Starting 20 short of the player's opening 1000, the heal is expected to land exactly on
		// 1000.
		Player.SetHealth(980);
		PlayTurn(w, Card("WaterWitch"));
		Assert.Equal(1000, Player.health);
		Assert.True(Player.GetLocalTurnDone());
	}

	[Fact]
	public void CoolingCardSitsOutItsCooldownTurnsAfterTheOneItWasPlayedIn() {
		World w = Table("EarthWarrior EarthWitch FireWitch WaterWitch AirWolf");
		PlayCard witch = Card("EarthWitch"), warrior = Card("EarthWarrior"), wolf = Card("AirWolf");
		System.Action<PlayCard> endTurn = played => {
			if (played != null) Player.SetTurnCard(played.deckIndex);
			Tc.HandleUserDeadLocal();
			w.Do("wait 0.1");
		};
		endTurn(witch);
		// Pickable is read in the following turn: the witch is out for the two turns after its
		// own, the warrior for one.
		Assert.DoesNotContain(witch.gameObject, Host.Pickable());
		endTurn(warrior);
		Assert.DoesNotContain(witch.gameObject, Host.Pickable());
		Assert.DoesNotContain(warrior.gameObject, Host.Pickable());
		endTurn(null);
		Assert.Contains(witch.gameObject, Host.Pickable());
		Assert.Contains(warrior.gameObject, Host.Pickable());
		endTurn(wolf);
		// The wolf stays pickable straight after its own turn.
		Assert.Contains(wolf.gameObject, Host.Pickable());
	}

	[Fact]
	public void WitchRightDraggedOntoAnAllyCastsOnIt() {
		World w = Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch");
		Tc.SetCoopMode(true);
		Tc.SetSPStart(true);
		Bot.Class = Hero.HeroClass.None;
		// Kept below full so the heal shows, 100 to 150, while the caster stays at 1000.
		Bot.SetHealth(100);
		PlayCard witch = Card("WaterWitch");
		w.Do("drag " + World.Id(witch) + " dropZone", "rdrag " + World.Id(witch) + " " + World.Id(Bot), "click End turn");
		w.Until(() => Player.GetLocalTurnDone(), 15);
		Assert.Equal(150, Bot.health);
		Assert.Equal(1000, Player.health);
	}

	[Fact]
	public void AiControllerChoosesALivingOponentAndAFreeCard() {
		World w = Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch");
		AiController ai = new GameObject("AI").AddComponent<AiController>();
		ai.mainHero = Bot;
		ai.oponents = new List<Hero> { Player };
		ai.ChooseOponent();
		Assert.Equal(Player, Bot.turnOponent);

		ai.mainCards = Bot.mainCards.ToArray();
		// Every card but the first is cooling, so index 0 is the only free card.
		for (int i = 1; i < ai.mainCards.Length; i++) ai.mainCards[i].coolDownTrigger = true;
		ai.ChooseCard();
		Assert.Equal(ai.mainCards[0], Bot.turnCard);

		StringWriter log = new StringWriter();
		// Captured to catch the "End game" line, and given back before the asserts so a failing
		// assert leaves the console restored.
		System.Console.SetOut(log);
		Player.Die();
		ai.ChooseOponent();
		System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("End game", log.ToString());
		Assert.Empty(ai.oponents);
	}
}
