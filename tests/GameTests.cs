using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameTests {
	public const string Cards = "FireDragon AirWolf EarthWarrior WaterWolf FireWolf";

	static Hero LivingEnemy() {
		// The first living enemy in hero order; null once none is left.
		return Game.turnController.heroes.Find(h => h != null && h != Game.player && !h.dead);
	}

	static GameController Game { get { return World.Game; } }

	[Fact]
	public void DeathmatchPlaysTurnsAgainstThreeBotsToTheResult() {
		World w = new World(World.Deck(Cards.Split(' ')));
		w.StartGame("deathmatch", "easy");
		TurnController tc = Game.turnController;
		Assert.Equal(4, tc.heroes.Count);
		Assert.All(tc.heroes.FindAll(h => h.isBot), h => Assert.Equal(200, h.health));
		Assert.Contains("[label] Bot 3", w.screen);
		bool botPlayed = false, cooled = false;
		// Capped at 40 turns so a game that never ends fails on the result check instead of
		// hanging.
		for (int turn = 0; turn < 40 && !tc.drawResultScreen; turn++) {
			Hero enemy = LivingEnemy();
			int before = enemy.health;
			w.PlayTurn(enemy);
			// A bot below 50 concentration is taken as one that has played.
			botPlayed |= tc.heroes.Exists(h => h.isBot && h.concentration < 50);
			cooled |= Game.player.mainCards.Exists(c => c.coolDownTrigger) && !w.screen.Contains("FireDragon(Clone)");
		}
		Assert.True(botPlayed);
		Assert.True(cooled);
		Assert.Matches("You won|You loose", w.screen);
		w.Do("click Exit");
		Assert.Contains("[button] Singleplayer", w.screen);
	}

	[Fact]
	public void HordeWaveClearedBringsMoreBotsAndTheLastWaveWins() {
		World w = new World(World.Deck(Cards.Split(' ')));
		w.StartGame("horde", null);
		TurnController tc = Game.turnController;
		Hero bot = LivingEnemy();
		for (int turn = 0; turn < 30 && !tc.nextHordeConfirm; turn++) w.PlayTurn(LivingEnemy());
		Assert.Contains("Prepare for next wave", w.screen);
		// Lowered before going on so the 1000 below shows health restored between waves.
		Game.player.health = 400;
		w.Do("click Press when ready");
		// Unity's == is true for a destroyed object, so this checks the first wave's bot is gone.
		Assert.True(bot == null);
		// The player and the next wave's two bots.
		w.Until(() => tc.heroes.Count == 3);
		Assert.Equal(1000, Game.player.health);

		NetworkManager nm = tc.nm;
		nm.hordeBotsAmount = 3;
		nm.hordeBotsDifficulty = 3;
		for (int turn = 0; turn < 60 && !tc.drawResultScreen; turn++) w.PlayTurn(LivingEnemy());
		Assert.Contains("You won", w.screen);
	}

	[Fact]
	public void BotWithFewerAllowedCardsThanADeckHoldsIsDealtThose() {
		World w = new World(World.Deck(Cards.Split(' ')));
		NetworkManager nm = World.Find<NetworkManager>();
		AIBot prefab = nm.aiBotPrefab.GetComponent<AIBot>();
		prefab.cardsPrefabs = prefab.cardsPrefabs.FindAll(c => c.GetComponent<PlayCard>().race != 1); // easy: only the four warriors
		nm.SpawnAISPBots(1, 1);
		Task frames = Task.Run(() => w.Until(() => World.Bot != null && World.Bot.mainCards.Count == 4));
		// 20000 ms, so a deck that is never dealt fails after 20 s instead of hanging the run.
		Assert.True(frames.Wait(20000), "the bot's deck is never dealt");
	}

	[Fact]
	public void PauseStopsTimeUntilContinuedOrExited() {
		World w = new World(World.Deck(Cards.Split(' ')));
		w.StartGame("deathmatch", "easy");
		w.Do("key escape");
		Assert.Contains("[label] Pause menu", w.screen);
		float time = Time.time;
		w.Do("wait 1");
		// Paused, the game clock does not move across the wait.
		Assert.Equal(time, Time.time);
		w.Do("click Continue game");
		Assert.Equal(1f, Time.timeScale);
		w.Do("click pause", "click Exit game");
		Assert.Contains("[button] Singleplayer", w.screen);
	}

	[Fact]
	public void CameraGoesToThePlayersSeatAndMovesBetweenSeats() {
		World w = new World(World.Deck(Cards.Split(' ')));
		w.StartGame("deathmatch", "easy");
		MainCamera cam = Game.mainCamera;
		Assert.True(cam.V3Equal(cam.transform.position, cam.cameraPositions[0].position));
		w.Do("key d", "wait 3");
		Assert.True(cam.V3Equal(cam.transform.position, cam.cameraPositions[1].position));
		// Seats wrap: 1 back to 0, then back to 3.
		w.Do("key a", "key left");
		Assert.Equal(3, cam.currentPositionIndex);
		w.PlayTurn(LivingEnemy());
		// While a turn is turning, seat keys are ignored and the camera stays at 3.
		Game.turnController.turning = true;
		w.Do("key right");
		Assert.Equal(3, cam.currentPositionIndex);
	}

	[Fact]
	public void GameScreenShowsNamesTextsTimerDamageTooltipAndLiner() {
		World w = new World(World.Deck(Cards.Split(' ')));
		w.StartGame("deathmatch", "hard");
		Hero enemy = LivingEnemy();
		Assert.Contains("[label] Alice", w.screen);
		Assert.Contains("text PlayerHand(Clone)/userName: Alice", w.screen);
		Assert.Contains("text PlayerHand(Clone)/userName: Bot 1", w.screen);
		List<GuiUserName> names = World.All<GuiUserName>();
		Assert.Equal(Color.green, names.Find(n => n.mainHero == Game.player).guiText.color);
		Assert.Equal(Color.red, names.Find(n => n.mainHero == enemy).guiText.color);
		Assert.Contains(enemy.healthText.transform.parent.name + "/healthText: 1000", w.screen);
		Assert.Contains("HelpText: Drag and drop one of your turn card", w.screen);

		w.Do("hover " + World.Id(enemy));
		Assert.Contains("Tooltip: " + enemy.heroTooltipDescription, w.screen);
		Assert.True(enemy.renderer.enabled);
		// The enemy's renderer is on only while it is hovered.
		w.Do("hover Storm");
		Assert.DoesNotContain("Tooltip:", w.screen);
		Assert.False(enemy.renderer.enabled);

		w.Do("drag " + World.Id(Game.player.mainCards[0]) + " dropZone", "pick " + World.Id(enemy));
		Assert.True(Game.liners[0].lineRenderer.enabled);
		// The timer must be running before the turn is ended by hand.
		w.Until(() => w.screen.Contains("TimerText: 5"));
		w.Do("click End turn");
		// The attack text must appear and then go away before the turn's end is checked.
		w.Until(() => w.screen.Contains("/attackText: -"));
		w.Until(() => !w.screen.Contains("/attackText: -"));
		Assert.Contains("hero_rothal", w.screen);
		Assert.Matches(@"\[label\] \d+/\d+", w.screen);
	}

	[Fact]
	public void StormObjectSwitchesTheStorm() {
		World w = new World(World.Profile);
		w.Do("pick Storm");
		Assert.Contains("StormEffect[storm]", w.screen);
		w.Do("pick Storm");
		Assert.DoesNotContain("StormEffect", w.screen);
	}

	[Fact]
	public void GuiCameraSizeFollowsTheScreensAspect() {
		new World(World.Profile);
		Assert.Equal(5f, World.Find<ResController>().guiCamera.orthographicSize);
	}
}
