/*
 * Runs the host World in real time next to other game copies (Copy) that join it over the network,
 * driving each side with commands and polling frames with World.Until until both screens agree.
 * The constructor gives each test a fresh temp folder and host world, and Dispose disconnects and
 * unregisters the host. The helpers follow the lobby's order: Join lists and joins the game,
 * Choose picks the joiner's deck, and PlayTurn and Win end turns on both copies. Tests then check
 * listing, syncing of cards and health, co-op teams, and refused or leaving players.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static World;

public class MultiplayerTests : IDisposable {
	/// <summary>
	/// Builds the shared test deck and swaps the profile name "Alice" for the given one, so each
	/// copy shows its own player name.
	/// </summary>
	static string Deck(string name) { return World.Deck(GameTests.Cards.Split(' ')).Replace("Alice", name); }
	/// <summary>
	/// The first non-null hero that is not the local player, that is the joiner's hero on the host.
	/// </summary>
	static Hero Other { get { return Tc.heroes.Find(h => h != null && h != World.Player); } }

	World w;

	// the calls that the server keeps for later joiners
	static int Buffered() {
		// The field is private and static, so it is read by reflection with a null target and
		// counted as an IList.
		return ((System.Collections.IList)typeof(Network).GetField("buffered", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
	}

	public MultiplayerTests() {
		// A Guid in the folder name keeps each test's temp folder apart.
		string folder = Path.Combine(Path.GetTempPath(), "wolfwars-" + Guid.NewGuid());
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("TMPDIR", folder); // this test's own master server
		w = new World(Deck("Alice"), true);
	}

	public void Dispose() {
		Network.Disconnect();
		MasterServer.UnregisterHost();
	}

	void Join(Copy other, string players) {
		other.Do("click Multiplayer");
		// The label shows joined players over slots; a new host game of two reads "1/2".
		w.Until(() => other.Sees("[label] " + players));
		other.Do("click Join");
		w.Until(() => w.screen.Contains("[button] Choose deck") && other.Sees("[button] Choose deck"));
	}

	void Choose(Copy other, int heroes) {
		other.Do("click Choose deck", "click choose");
		// Both the hero count and a set playerName are needed: a hero can exist before its owner's
		// name has arrived.
		w.Until(() => Tc.heroes.Count == heroes && Tc.heroes.TrueForAll(h => h.playerName != null));
	}

	void PlayTurn(Copy other, Hero target) {
		other.Do("click End turn");
		// The other copy ends its turn first, so the host's End turn completes the round.
		w.PlayTurn(target);
	}

	// the other copy's hero all but dies, and the next turn ends the game
	void Win(Copy other, Hero loser) {
		Tc.SetHealth(1, loser.tcIndex);
		PlayTurn(other, loser);
		Assert.Contains("You won", w.screen);
		w.Until(() => other.Sees("You loose"));
	}

	[Fact]
	public void SkirmishIsListedJoinedAndPlayedAlikeOnBothCopies() {
		using (Copy other = new Copy(Deck("Bob"))) {
			w.Do("click Multiplayer", "click Create game");
			int buffered = Buffered();
			// Idling must not add calls to the buffered list.
			w.Do("wait 1");
			Assert.Equal(buffered, Buffered());
			Join(other, "1/2");
			w.Do("click Choose deck", "click choose");
			Choose(other, 2);
			w.Until(() => w.screen.Contains("[label] Bob") && other.Sees("[label] Alice"));
			w.Do("click Start Game");
			Hero bob = Other;
			PlayTurn(other, bob);
			// The hit must have taken bob below 1000.
			Assert.True(bob.health < 1000);
			// The other copy must show the same health the host computed.
			w.Until(() => other.Sees("healthText: " + bob.health));
			Win(other, bob);
		}
	}

	[Fact]
	public void AssaultWitchCastOnTheOtherCopyRaisesItsCardsOnTheHostsCopy() {
		// Bob's deck starts with FireWitch, and his hero is erghar instead of rothal.
		using (Copy other = new Copy(World.Deck("FireWitch AirWolf EarthWarrior WaterWolf FireWolf".Split(' ')).Replace("Alice", "Bob").Replace("rothal", "erghar"))) {
			w.Do("click Multiplayer", "click Create game");
			Join(other, "1/2");
			w.Do("click Choose deck", "click choose");
			Choose(other, 2);
			w.Do("click Start Game");
			Hero bob = Other;
			// Bob's five cards must reach the host before the card is played.
			w.Until(() => bob.mainCards.Count == 5);
			other.Do("drag FireWitch(Clone) dropZone");
			PlayTurn(other, bob);
			// The witch played on bob's copy must change his AirWolf as seen on the host.
			Assert.Equal(55, bob.mainCards.Find(c => c.cardName == "AirWolf").hitpointPower);
		}
	}

	[Fact]
	public void CoopTeamsAreJoinedAlliesSparedAndTheTeamResultShown() {
		using (Copy other = new Copy(Deck("Bob"))) {
			w.Do("click Multiplayer", "click co-op", "click Create 1vs2 Co-op");
			// A 1vs2 game has three slots, so the joiner sees "1/3".
			Join(other, "1/3");
			w.Do("click Choose deck", "click choose");
			Choose(other, 2);
			Hero bob = Other;
			w.Do("click Join Team 2");
			other.Do("click Join Team 2");
			w.Until(() => bob.coopTeamIndex == 2);
			w.Do("pick " + World.Id(bob));
			// With both heroes on team 2, picking the ally sets no opponent.
			Assert.Null(World.Player.turnOponent);
			w.Do("click Join Team 1");
			other.Do("click Join Team 1");
			w.Do("wait 1");
			// The host now holds team 1, so bob's request to join it is not granted and he stays
			// on team 2.
			Assert.Equal(2, bob.coopTeamIndex);
			w.Do("click Start Game");
			w.Do("pick " + World.Id(bob));
			// Once the teams differ, bob can be picked as opponent.
			Assert.Equal(bob, World.Player.turnOponent);
			Win(other, bob);
		}
	}

	[Fact]
	public void LateJoinerIsRefusedLeaversAreReportedAndTheHostsLeavingEndsTheGame() {
		using (Copy bob = new Copy(Deck("Bob")), carol = new Copy(Deck("Carol")), dave = new Copy(Deck("Dave"))) {
			// "click 4" sets four slots, hence the "1/4" label.
			w.Do("click Multiplayer", "click 4", "click Create game");
			Join(bob, "1/4");
			bob.Do("click Cancel");
			// Cancel must drop the connection on the host before bob joins again.
			w.Until(() => Network.connections.Length == 0 && bob.Sees("[button] Singleplayer"));
			Join(bob, "1/4");
			Join(carol, "2/4");
			w.Do("click Choose deck", "click choose");
			Choose(bob, 2);
			Choose(carol, 3);
			w.Do("click Start Game");

			dave.Do("click Multiplayer");
			w.Until(() => dave.Sees("[label] 3/4"));
			dave.Do("click Join");
			// Joining a started game sends dave back to the main menu without the host reporting a
			// disconnect.
			w.Until(() => dave.Sees("[button] Singleplayer"));
			Assert.DoesNotContain("Player disconnected", w.screen);

			carol.Do("quit");
			// A leaving joiner is reported on the host, which may continue, while the rest wait.
			w.Until(() => w.screen.Contains("Player disconnected"));
			Assert.Contains("[button] Continue game", w.screen);
			w.Until(() => bob.Sees("[button] Waiting for host"));
			// The host leaving returns both the host and bob to the main menu.
			w.Do("click Exit game");
			Assert.Contains("[button] Singleplayer", w.screen);
			w.Until(() => bob.Sees("[button] Singleplayer"));
		}
	}
}
