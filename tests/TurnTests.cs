/*
 * Sets up a table with CardTests.Table and plays turns against bots through Turn, which marks the
 * bot ready, optionally drags a card and picks the bot, ends the turn, and then waits for turning
 * to start and stop. Bot fields such as class, resistance and turn card are set before each turn,
 * so the expected numbers can be computed by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static World;

// The turn's rules, as TurnController and Hero play them: the player against one easy bot.
public class TurnTests {
	static void Turn(World w, string card, bool ready) {
		// The bot is marked ready each turn so the turn can start without waiting on it.
		Bot.SetPrepared(true);
		if (card != null) w.Do("drag " + World.Id(Player.mainCards.Find(c => c.cardName == card)) + " dropZone", "pick " + World.Id(Bot));
		if (ready) w.Do("click End turn");
		w.Until(() => Tc.turning);
		// Waiting for turning to rise and then fall makes sure the whole turn ran, not just that
		// one had not started yet.
		w.Until(() => !Tc.turning);
	}

	[Fact]
	public void DamageStaminaHitChanceAndDeathFollowTheRules() {
		World w = CardTests.Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch");
		Tc.SetSPStart(true);
		Bot.Class = Hero.HeroClass.None;
		Bot.reconResistance = 20;
		Bot.SetTurnCard(Bot.mainCards.Find(c => c.race == 1).deckIndex);
		Turn(w, "AirWolf", true);
		// The bot had 200 health; AirWolf's 40 damage less the bot's recon resistance of 20 leaves
		// 200 - 20 = 180.
		Assert.Equal(200 - (40 - 20), Bot.health);
		Assert.Equal(90, Player.concentration);

		Player.SetConcentrate(50);
		Turn(w, null, false);
		// Skipping the card and End turn raises concentration from 50 to 60.
		Assert.Equal(60, Player.concentration);

		Bot.SetTurnCard(100);
		Turn(w, "FireDragon", true);
		// The hit chance decides between two outcomes, so from 180 the bot ends at 60 or 120.
		Assert.Contains(Bot.health, new[] { 180 - 120, 180 - 60 });

		Tc.SetHealthLocal(1, Bot.tcIndex, true);
		Bot.SetTurnCard(100);
		Turn(w, "AirWolf", true);
		Assert.True(Bot.dead);
		Assert.Contains("You won", w.Do("show"));
	}

	[Fact]
	public void CoopGameEndsWhenATeamHasNoSurvivorAndTheTeamWithOneWins() {
		World w = CardTests.Table(GameTests.Cards, "rothal", 3);
		List<Hero> bots = Tc.heroes.FindAll(h => h.isBot);
		// The player and two bots form team 1, and the last bot alone forms team 2.
		Player.coopTeamIndex = bots[0].coopTeamIndex = bots[1].coopTeamIndex = 1;
		bots[2].coopTeamIndex = 2;
		Network.InitializeServer(3, 25001, false);
		try {
			Tc.SetCoopStart(true);
			bots[0].Die();
			bots[1].Die();
			w.Do("wait 1");
			// Team 1 still has the player alive, so no result is drawn yet.
			Assert.False(Tc.drawResultScreen);
			bots[2].Die();
			w.Do("wait 1");
			// Team 2's only bot is dead, so team 1, the player's team, wins.
			Assert.Equal(TurnController.GameResult.Win, Tc.gameResult);
		}
		finally {
			Network.Disconnect();
		}
	}

	[Fact]
	public void HeroClassesGiveResistanceAssaultHealingAndStamina() {
		CardTests.Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch", "erghar");
		// An erghar player has a recon resistance of 15.
		Assert.Equal(15f, Player.GetReconResistance());

		CardTests.Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch", "rothal");
		// With rothal the AirWitch has 22 hitpoint power, while the AirWolf keeps 50.
		Assert.Equal(22, Player.mainCards.Find(c => c.cardName == "AirWitch").hitpointPower);
		Assert.Equal(50, Player.mainCards.Find(c => c.cardName == "AirWolf").hitpointPower);

		World w = CardTests.Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch", "arkvahl");
		Player.SetHealth(900);
		w.Do("wait 2");
		// Over two seconds arkvahl heals between 1 and 10 points from 900.
		Assert.InRange(Player.health, 901, 910);

		w = CardTests.Table("AirWolf FireDragon EarthWarrior WaterWitch AirWitch", "therius");
		Player.SetConcentrate(50);
		w.Do("wait 2");
		// Over two seconds therius regains between 1 and 10 concentration from 50.
		Assert.InRange(Player.concentration, 51, 60);
	}
}
