// Builds level 0, the scene that Unity would load, and its prefabs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything is built in code, prefabs first, since the bot, the heroes and the deck controller
/// take them as fields; then cameras, controllers and their cross references, the deck screen, and
/// the storm.
/// </summary>
public static class Scene {
	/// <summary>
	/// Array order sets the 1-based codes that cards and heroes carry: element index plus one (Air
	/// 1 .. Water 4) and race index plus one, so Dragon is 2 and Witch 4, the values in
	/// PlayCard.cardRaces.
	/// </summary>
	static readonly string[] elements = { "Air", "Earth", "Fire", "Water" };
	static readonly string[] races = { "Wolf", "Dragon", "Warrior", "Witch" };
	// per race: attack, defence, cost, cooldown, hit chance
	static readonly int[,] raceStats = { { 50, 20, 10, 0, 100 }, { 150, 0, 40, 3, 75 }, { 60, 60, 20, 1, 90 }, { 20, 100, 0, 2, 100 } };
	// heroes in element order (1 Air .. 4 Water)
	static readonly string[] heroIds = { "erghar", "therius", "rothal", "arkvahl" };
	/// <summary>
	/// heroIds, heroNames, heroClasses and heroDescs are parallel, indexed by element: index 0 is
	/// Erghar, Recon, Air.
	/// </summary>
	static readonly string[] heroNames = { "Erghar", "Therius", "Rothal", "Arkvahl" };
	static readonly Hero.HeroClass[] heroClasses = { Hero.HeroClass.Recon, Hero.HeroClass.Support, Hero.HeroClass.Assault, Hero.HeroClass.Medic };
	static readonly string[] heroDescs = {
		"Recon: resists 15% of every attack.",
		"Support: regains stamina while no turn plays.",
		"Assault: cards of the same race hit 10% harder.",
		"Medic: heals while no turn plays."
	};
	/// <summary>
	/// The four seats, 7 units apart and centred on 0; camera positions and spawn points share
	/// them.
	/// </summary>
	static readonly float[] seatX = { -10.5f, -3.5f, 3.5f, 10.5f };

	public static void Build() {
		// prefabs
		GameObject attackText = AttackTextPrefab();
		List<GameObject> cardPrefabs = new List<GameObject>();
		// Sixteen card prefabs in element-major order, index e*4+r: index 6 is EarthWarrior.
		for (int e = 0; e < 4; e++) {
			for (int r = 0; r < 4; r++) {
				cardPrefabs.Add(CardPrefab(e, r));
			}
		}
		List<GameObject> heroPrefabs = new List<GameObject>();
		// Hero prefabs are indexed by element, and all of them get the one AttackText prefab.
		for (int h = 0; h < 4; h++) {
			heroPrefabs.Add(HeroPrefab(h, attackText));
		}
		GameObject hand = HandPrefab();
		GameObject aiBotGo = new GameObject("AIBot");
		AIBot aiBot = aiBotGo.AddComponent<AIBot>();
		aiBot.heroesPrefabs = heroPrefabs;
		aiBot.cardsPrefabs = cardPrefabs;
		// The bot's main card list starts empty; the same object becomes the network manager's
		// aiBotPrefab below.
		aiBot.mainCardsPrefabs = new List<GameObject>();
		Engine.Prefab(aiBotGo);

		// cameras
		GameObject camGo = Obj("MainCamera", null, 0, -6);
		// This tag is what the stub's Camera.main looks up, and the host's mouse commands convert
		// positions through it.
		camGo.tag = "MainCamera";
		Camera cam = camGo.AddComponent<Camera>();
		MainCamera mainCamera = camGo.AddComponent<MainCamera>();
		camGo.AddComponent<AudioSource>();
		camGo.AddComponent<Animation>();
		mainCamera.lookAtMe = Obj("LookAtMe", null, 0, 0);
		mainCamera.cameraPositions = new List<Transform>();
		for (int i = 0; i < 4; i++) {
			mainCamera.cameraPositions.Add(Obj("CameraPosition" + i, null, seatX[i], -6).transform);
		}
		mainCamera.wolfSound = Obj("WolfSound", null, 0, 0);
		mainCamera.wolfSound.AddComponent<AudioSource>();
		mainCamera.wolfSound.SetActive(false);

		GameObject guiCamGo = Obj("GUICamera", null, 0, 0);
		ResController res = guiCamGo.AddComponent<ResController>();
		res.guiCamera = guiCamGo.AddComponent<Camera>();
		res.mainCamera = cam;

		// controllers
		GameObject gcGo = Obj("GameController", null, 0, 0);
		// PlayCard and PlayerHand find the game controller by this tag in Start.
		gcGo.tag = "GameController";
		GameController gc = gcGo.AddComponent<GameController>();
		TurnController tc = Obj("TurnController", null, 0, 0).AddComponent<TurnController>();
		tc.gameObject.AddComponent<NetworkView>();
		NetworkManager nm = Obj("NetworkManager", null, 0, 0).AddComponent<NetworkManager>();
		nm.gameObject.AddComponent<NetworkView>();
		MenuController mc = Obj("MenuController", null, 0, 0).AddComponent<MenuController>();
		DeckController dc = Obj("DeckController", null, 0, 0).AddComponent<DeckController>();

		gc.turnController = tc;
		gc.mainCamera = mainCamera;
		// Help text, its background and the tooltip sit at viewport points; the background starts
		// hidden.
		gc.helpText = GuiText("HelpText", 0.5f, 0.1f);
		gc.helpTextBackground = GuiTex("HelpTextBackground", "help_background", 0.5f, 0.1f);
		gc.helpTextBackground.gameObject.SetActive(false);
		gc.tooltip = GuiText("Tooltip", 0.5f, 0.9f).transform;
		GameObject linerMiddle = Obj("LinerMiddle", null, 0, 5);
		// The four liners share one middle object at (0, 5).
		for (int i = 0; i < 4; i++) {
			GameObject liner = Obj("Liner" + i, null, 0, 0);
			liner.AddComponent<LineRenderer>();
			gc.liners[i] = liner.AddComponent<Bezier>();
			gc.liners[i].middle = linerMiddle;
		}

		tc.gc = gc;
		tc.nm = nm;
		tc.heroes = new List<Hero>();
		tc.timerText = GuiText("TimerText", 0.5f, 0.8f);
		tc.greenLabel = new GUIStyle();
		tc.greenLabel.normal.textColor = Color.green;
		tc.redLabel = new GUIStyle();
		tc.redLabel.normal.textColor = Color.red;
		tc.orangeLabel = new GUIStyle();
		tc.orangeLabel.normal.textColor = new Color(1f, 0.5f, 0f, 1f);
		tc.heading = new GUIStyle();

		nm.spawnObject = new Transform[4];
		for (int i = 0; i < 4; i++) {
			// Spawn points use the seat x values at y 0; the camera positions use the same x at y
			// -6.
			nm.spawnObject[i] = Obj("SpawnPoint" + i, null, seatX[i], 0).transform;
		}
		nm.gameController = gc;
		nm.menuController = mc;
		nm.deckController = dc;
		nm.aiBotPrefab = aiBotGo;
		// Both addresses are the loopback address, so server and facilitator are looked for on
		// this machine.
		nm.serverIpAddress = "127.0.0.1";
		nm.facilitatorIpAddress = "127.0.0.1";
		nm.introMusic = Obj("IntroMusic", null, 0, 0);
		// Only the intro music is started here; game music is left stopped and the lights
		// inactive.
		nm.introMusic.AddComponent<AudioSource>().Play();
		nm.gameMusic = Obj("GameMusic", null, 0, 0);
		nm.gameMusic.AddComponent<AudioSource>();
		nm.lights = Obj("Lights", null, 0, 0);
		nm.lights.SetActive(false);

		mc.networkManager = nm;
		mc.deckController = dc;
		mc.turnController = tc;
		mc.wwSkin = new GUISkin();
		mc.guiFont = new Font();
		mc.mainMenuStyle = new GUIStyle();
		mc.mainMenuBlock = Obj("MainMenuBlock", null, 0, 0);

		dc.menuController = mc;
		dc.networkController = nm;
		dc.gameController = gc;
		dc.testprefab = hand;
		dc.scrollStyle = new GUIStyle();
		dc.reservedCards = new List<Texture>();
		dc.cards = new Texture[cardPrefabs.Count];
		dc.playCards = new List<PlayCard>();
		// dc.cards and dc.playCards follow cardPrefabs index for index; each texture is named
		// cardTex_ plus the card name, e.g. cardTex_FireDragon.
		for (int i = 0; i < cardPrefabs.Count; i++) {
			dc.cards[i] = Tex("cardTex_" + cardPrefabs[i].name);
			dc.playCards.Add(cardPrefabs[i].GetComponent<PlayCard>());
		}
		dc.GUIHeroes = Obj("GUIHeroes", null, 0, 0);
		for (int h = 0; h < 4; h++) {
			dc.heroesTextures[h] = Tex("hero_" + heroIds[h]);
			dc.heroesElementTextures[h] = Tex("element_" + elements[h].ToLower());
			// Models go in a row at x -4.5, -1.5, 1.5, 4.5; GUIHeroes is at the origin, so those
			// are world positions too.
			GameObject model = Obj(heroIds[h], dc.GUIHeroes, -4.5f + 3 * h, 0);
			model.AddComponent<Collider>();
			DeckChooseHero choose = model.AddComponent<DeckChooseHero>();
			choose.dc = dc;
			choose.deckIdentity = heroIds[h];
			choose.heroName = heroNames[h];
			// heroClass holds the enum's name as text, e.g. Recon.
			choose.heroClass = heroClasses[h].ToString();
			choose.heroElement = elements[h];
			choose.heroDesc = heroDescs[h];
		}
		dc.GUIHeroes.SetActive(false);
		dc.heroInfoTab = Obj("HeroInfoTab", null, 0, 3);
		// The four info lines stack 0.5 apart under the tab at y 3: world y 3, 2.5, 2 and 1.5.
		dc.heroInfoName = Obj("HeroInfoName", dc.heroInfoTab, 0, 0).AddComponent<TextMesh>();
		dc.heroInfoClass = Obj("HeroInfoClass", dc.heroInfoTab, 0, -0.5f).AddComponent<TextMesh>();
		dc.heroInfoElement = Obj("HeroInfoElement", dc.heroInfoTab, 0, -1).AddComponent<TextMesh>();
		dc.heroInfoDesc = Obj("HeroInfoDesc", dc.heroInfoTab, 0, -1.5f).AddComponent<TextMesh>();
		dc.heroInfoTab.SetActive(false);
		// The chosen-hero pictures start without a texture and hidden.
		dc.deckChoosedHero = GuiTex("DeckChoosedHero", null, 0.35f, 0.75f);
		dc.deckChoosedHero.gameObject.SetActive(false);
		dc.deckChoosedHeroElement = GuiTex("DeckChoosedHeroElement", null, 0.45f, 0.75f);
		dc.deckChoosedHeroElement.gameObject.SetActive(false);
		for (int i = 0; i < 5; i++) {
			// Five slots along viewport x 0.55, 0.64 .. 0.91 at y 0.75; each CleanSlot knows its
			// index.
			dc.reservedCardsSlots[i] = GuiTex("CardSlot" + i, null, 0.55f + 0.09f * i, 0.75f);
			CleanSlot slot = dc.reservedCardsSlots[i].gameObject.AddComponent<CleanSlot>();
			slot.index = i;
			slot.dc = dc;
		}

		// the storm
		GameObject storm = Obj("Storm", null, 0, 6);
		storm.AddComponent<Collider>();
		// The storm object carries the collider and EnvEffect; its WindController toggles the
		// separate StormEffect texture, which starts inactive.
		EnvEffect env = storm.AddComponent<EnvEffect>();
		env.windController = storm.AddComponent<WindController>();
		GUITexture stormEffect = GuiTex("StormEffect", "storm", 0.5f, 0.5f);
		env.windController.storm = stormEffect.gameObject;
		env.windController.storm.SetActive(false);
	}

	static GameObject AttackTextPrefab() {
		GameObject go = new GameObject("AttackText");
		AttackText attack = go.AddComponent<AttackText>();
		// Both children start inactive; the texture is named attack.
		attack.guiText = Obj("attackText", go, 0, 0).AddComponent<GUIText>();
		attack.guiTexture = Obj("attackTexture", go, 0, 0).AddComponent<GUITexture>();
		attack.guiTexture.texture = Tex("attack");
		attack.guiText.gameObject.SetActive(false);
		attack.guiTexture.gameObject.SetActive(false);
		Engine.Prefab(go);
		return go;
	}

	// e: element index 0..3, r: race index 0..3
	static GameObject CardPrefab(int e, int r) {
		// Names join element and race, e.g. FireDragon; the same name is the Resources key under
		// Cards/.
		string name = elements[e] + races[r];
		GameObject go = new GameObject(name);
		go.AddComponent<NetworkView>();
		// In the stub a collider's size is its trigger distance: cards use 0.5, drop zones 1.
		go.AddComponent<Collider>().size = 0.5f;
		go.AddComponent<Renderer>();
		PlayCard card = go.AddComponent<PlayCard>();
		card.cardName = name;
		card.race = r + 1;
		card.element = e + 1;
		// Stats come from the race's row: CardPrefab(2, 1) is FireDragon with race 2, element 3,
		// attack 150, defence 0, cost 40, cooldown 3 and hit chance 75.
		card.hitpointPower = raceStats[r, 0];
		card.defencePower = raceStats[r, 1];
		card.cost = raceStats[r, 2];
		card.coolDown = raceStats[r, 3];
		card.hitChance = raceStats[r, 4];
		Engine.Prefab(go);
		Resources.Register("Cards/" + name, go);
		return go;
	}

	static GameObject HeroPrefab(int h, GameObject attackText) {
		// Every hero prefab is named HeroWolf plus its element, e.g. HeroWolfFire, and registered
		// under Heroes/.
		string name = "HeroWolf" + elements[h];
		GameObject go = new GameObject(name);
		go.AddComponent<NetworkView>();
		go.AddComponent<Collider>();
		go.AddComponent<Renderer>();
		Hero hero = go.AddComponent<Hero>();
		// Health 1000 and concentration 100 for every hero; only class, element and tooltip vary.
		hero.health = 1000;
		hero.concentration = 100;
		hero.Class = heroClasses[h];
		hero.element = h + 1;
		hero.mainCards = new List<PlayCard>();
		hero.healthText = Obj("healthText", go, -0.5f, -1).AddComponent<TextMesh>();
		hero.concentrationText = Obj("concentrationText", go, 0.5f, -1).AddComponent<TextMesh>();
		hero.attackPrefab = attackText;
		// The class enum prints by name: index 0 gives "Erghar, Recon, Air".
		hero.heroTooltipDescription = heroNames[h] + ", " + heroClasses[h] + ", " + elements[h];
		// The drop zone is a child 3 units above the hero, with a trigger collider of size 1 and
		// its own NetworkView.
		hero.dropZone = Obj("dropZone", go, 0, 3);
		hero.dropZone.AddComponent<DropZone>();
		hero.dropZone.AddComponent<NetworkView>();
		Collider zone = hero.dropZone.AddComponent<Collider>();
		zone.isTrigger = true;
		zone.size = 1;
		go.AddComponent<HeroSelect>().mainHero = hero;
		Engine.Prefab(go);
		Resources.Register("Heroes/" + name, go);
		return go;
	}

	static GameObject HandPrefab() {
		GameObject go = new GameObject("PlayerHand");
		go.AddComponent<PlayerHand>();
		go.AddComponent<NetworkView>();
		// Relative to the hand: hero place at y 1, five card places at x -2 .. 2 and y -2, user
		// name and its placeholder at y 2.5.
		Obj("place_hero", go, 0, 1);
		for (int i = 1; i <= 5; i++) {
			Obj("place_card" + i, go, i - 3, -2);
		}
		GameObject userName = Obj("userName", go, 0, 2.5f);
		userName.AddComponent<GUIText>();
		userName.AddComponent<NetworkView>();
		userName.AddComponent<GuiUserName>();
		Obj("userNamePlaceHolder", go, 0, 2.5f);
		Engine.Prefab(go);
		return go;
	}

	// a new object at parent's position + (x, y, 0), under parent (or at (x, y, 0) without one)
	static GameObject Obj(string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name);
		Vector3 at = new Vector3(x, y, 0);
		if (parent != null) {
			// The parent is set first and the offset is added to the parent's world position, so
			// an offset of (0, -1) under a parent at (0, 3) lands at (0, 2).
			go.transform.parent = parent.transform;
			at = parent.transform.position + at;
		}
		go.transform.position = at;
		return go;
	}

	// GUIText and GUITexture positions are viewport points
	static GUIText GuiText(string name, float x, float y) {
		// No parent, so x and y are the viewport point itself.
		return Obj(name, null, x, y).AddComponent<GUIText>();
	}

	static GUITexture GuiTex(string name, string texture, float x, float y) {
		GUITexture tex = Obj(name, null, x, y).AddComponent<GUITexture>();
		// A null texture name leaves the texture unset.
		if (texture != null) {
			tex.texture = Tex(texture);
		}
		return tex;
	}

	static Texture2D Tex(string name) {
		// Only the name matters: it is what Screen prints in brackets and what GUI.Name reports
		// for texture buttons.
		Texture2D tex = new Texture2D(1, 1);
		tex.name = name;
		return tex;
	}
}
