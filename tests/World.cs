using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh world for a test: its own PlayerPrefs file, the scene that example/ builds, and the console's commands.
public class World {
	public const string Profile = "profile_name=Alice\n";
	public Host host;
	public string screen;

	public World(string prefs = null, bool realTime = false) {
		// A new file for each world keeps PlayerPrefs from leaking between tests. It is handed on
		// through WOLFWARS_PREFS.
		string path = Path.Combine(Path.GetTempPath(), "wolfwars-" + Guid.NewGuid() + ".prefs");
		if (prefs != null) File.WriteAllText(path, prefs);
		Environment.SetEnvironmentVariable("WOLFWARS_PREFS", path);
		// Fixed seed, so random rolls repeat between runs.
		UnityEngine.Random.seed = 3;
		// Do asserts this list stays empty, so an earlier world's errors must not count.
		Engine.errors.Clear();
		host = new Host(realTime);
		screen = host.Screen();
	}

	// a profile whose one deck has these cards
	public static string Deck(params string[] cards) {
		string prefs = Profile + "PlayerDecks=1\ndhero_1=rothal\n";
		// Card keys count from 0, e.g. Deck("AirWolf") adds "dhero_1_c0=cardTex_AirWolf".
		for (int i = 0; i < cards.Length; i++) prefs += "dhero_1_c" + i + "=cardTex_" + cards[i] + "\n";
		return prefs;
	}

	public string Do(params string[] commands) {
		foreach (string command in commands) {
			screen = host.Execute(command);
			Assert.DoesNotContain("not found", screen.Split('\n')[0]);
			Assert.Empty(Engine.errors);
		}
		return screen;
	}

	public static T Find<T>() where T : Component { return All<T>().Count > 0 ? All<T>()[0] : null; }

	public static List<T> All<T>() where T : Component {
		List<T> found = new List<T>();
		foreach (GameObject go in Engine.Objects()) {
			T c = go.GetComponent<T>();
			if (c != null) found.Add(c);
		}
		return found;
	}

	public static GameController Game { get { return Find<GameController>(); } }
	public static TurnController Tc { get { return Game.turnController; } }
	public static Hero Player { get { return Game.player; } }
	/// <summary>
	/// With several bots this is the first one in heroes.
	/// </summary>
	public static Hero Bot { get { return Tc.heroes.Find(h => h.isBot); } }

	// runs frames until the condition holds (at most the given seconds of game time)
	public void Until(Func<bool> condition, float seconds = 30) {
		// Steps of 0.1 game seconds. A condition already true runs no frame, and the default 30
		// seconds allows about 300 waits.
		for (float t = 0; !condition(); t += 0.1f) {
			Assert.True(t < seconds, "timed out; screen:\n" + host.Screen());
			screen = host.Execute("wait 0.1");
		}
	}

	// the singleplayer game of the profile's deck, started from the menu
	public void StartGame(string mode, string difficulty) {
		Do("click Singleplayer", "click " + mode);
		if (difficulty != null) Do("click " + difficulty);
		Do("click Choose deck", "click choose", "click Start game");
		Until(() => Player != null && Player.mainCards.Count == 5 && !Game.mainCamera.changePosition);
	}

	public static string Id(Component c) { return "#" + c.gameObject.GetInstanceID(); }

	// plays the player's turn: a free card onto the drop zone, the opponent, End turn; then waits for the turn's end
	public void PlayTurn(Hero oponent) {
		// Takes the first card off cooldown. If there is none, the turn ends without a card.
		PlayCard card = Player.mainCards.Find(c => !c.coolDownTrigger);
		if (card != null) Do("drag " + Id(card) + " dropZone");
		if (oponent != null) Do("pick " + Id(oponent));
		Do("click End turn");
		TurnController tc = Game.turnController;
		// A result screen or horde prompt also ends each wait, not only the turning flag.
		Until(() => tc.turning || tc.drawResultScreen || tc.nextHordeConfirm);
		Until(() => !tc.turning || tc.drawResultScreen || tc.nextHordeConfirm);
		Do("wait 0.2");
	}
}
