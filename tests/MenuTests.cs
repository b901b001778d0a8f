/*
 * Drives the menus through World's console commands (click, type, key, pick) and checks the
 * rendered screen text and the stored PlayerPrefs. Each test builds a fresh World with its own
 * prefs file, so no test sees another's profile or decks. World.Profile seeds only a profile name,
 * while World.Deck also seeds one deck with the hero rothal and the given cards. The deck tests
 * follow the editor's order: choose a hero, fill five slots, then save, edit or delete.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void ProfileRefusesAnEmptyNameAndSavesANameWithAStarterDeck() {
		World w = new World();
		Assert.Contains("Create profile", w.screen);
		// Saving with nothing typed must keep the create form up and store no name.
		w.Do("click Save");
		Assert.Contains("Create profile", w.screen);
		Assert.False(PlayerPrefs.HasKey("profile_name"));

		w.Do("type Alice", "key return");
		Assert.Contains("[button] Singleplayer", w.screen);
		// World pointed WOLFWARS_PREFS at this test's own temp file, so the file holds only what
		// this profile wrote.
		string prefs = File.ReadAllText(System.Environment.GetEnvironmentVariable("WOLFWARS_PREFS"));
		Assert.Contains("profile_name=Alice", prefs);
		Assert.Contains(PlayerPrefs.GetString("dhero_1"), new[] { "erghar", "therius", "rothal", "arkvahl" });
		string[] cards = new string[5];
		for (int i = 0; i < 5; i++) cards[i] = PlayerPrefs.GetString("dhero_1_c" + i);
		// A set of the five slot names has size 5 only if the starter deck holds no repeated card.
		Assert.Equal(5, new System.Collections.Generic.HashSet<string>(cards).Count);
		Assert.All(cards, c => Assert.StartsWith("cardTex_", c));
	}

	[Fact]
	public void MainMenuOpensEachPartBackAndQuits() {
		World w = new World(World.Profile);
		foreach (string part in new[] { "Singleplayer", "Multiplayer", "Create/Edit Deck" }) {
			w.Do("click " + part);
			// The Quit button is missing while a submenu replaces the main menu, and Back must
			// bring it back.
			Assert.DoesNotContain("[button] Quit", w.screen);
			w.Do("click Back");
			Assert.Contains("[button] Quit", w.screen);
		}
		w.Do("click Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void NewDeckTakesAHeroAndFiveDifferentCards() {
		World w = new World(World.Profile);
		w.Do("click Create/Edit Deck", "click New deck", "pick erghar");
		Assert.Contains("HeroInfoName: Erghar", w.screen);
		Assert.Contains("HeroInfoClass: Recon", w.screen);
		w.Do("click Choose Him", "click cardTex_AirWolf");
		Assert.Contains("[label] AirWolf", w.screen);
		Assert.Contains("50 - attack power", w.screen);
		Assert.Contains("Wolves are very effective", w.screen);
		// A card already in the deck shows no Add button when opened again.
		w.Do("click Add", "click cardTex_AirWolf");
		Assert.DoesNotContain("[button] Add", w.screen);
		w.Do("click Close");
		foreach (string card in new[] { "FireDragon", "EarthWarrior", "WaterWitch" }) w.Do("click cardTex_" + card, "click Add");
		// Four cards are not enough: Save Deck appears only with five.
		Assert.DoesNotContain("Save Deck", w.screen);
		w.Do("click cardTex_AirWitch", "click Add", "click cardTex_FireWitch");
		// With five cards the deck is full, so no further card can be added.
		Assert.DoesNotContain("[button] Add", w.screen);
		// Picking a filled slot hides Save Deck until another card is added.
		w.Do("click Close", "pick CardSlot0");
		Assert.DoesNotContain("Save Deck", w.screen);
		Assert.Contains("CardSlot0[cardTex_FireDragon]", w.screen);
		w.Do("click cardTex_FireWitch", "click Add", "click Save Deck");
		Assert.Contains("[button] hero_erghar", w.screen);
		// The card added after picking a slot is stored under the last key, dhero_1_c4.
		Assert.Equal("cardTex_FireWitch", PlayerPrefs.GetString("dhero_1_c4"));
		Assert.Equal("erghar", PlayerPrefs.GetString("dhero_1"));
		Assert.Contains("[button] cardTex_FireDragon", w.screen);
	}

	[Fact]
	public void DeckIsEditedAndDeleted() {
		World w = new World(World.Deck("AirWolf", "FireDragon", "EarthWarrior", "WaterWitch", "AirWitch"));
		DeckController dc = World.Find<DeckController>();
		// The list is shortened before the editor opens, so the grid is built from it.
		dc.cards = System.Array.FindAll(dc.cards, card => card.name != "cardTex_FireWolf"); // the last row of cards is not full
		w.Do("click Create/Edit Deck", "click edit");
		Assert.Contains("CardSlot4[cardTex_AirWitch]", w.screen);
		// Replacing slot 4 and saving must store the new card under dhero_1_c4.
		w.Do("pick CardSlot4", "click cardTex_EarthWolf", "click Add", "click Save Deck");
		Assert.Equal("cardTex_EarthWolf", PlayerPrefs.GetString("dhero_1_c4"));
		Assert.Contains("[button] cardTex_EarthWolf", w.screen);
		w.Do("click cardTex_EarthWolf", "click Delete Deck");
		Assert.DoesNotContain("[button] edit", w.screen);
		// Deleting removes the deck's hero key as well as its edit button.
		Assert.False(PlayerPrefs.HasKey("dhero_1"));
	}
}
