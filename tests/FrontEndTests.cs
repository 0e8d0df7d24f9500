/*
 * Drives the menu scene with taps and frame steps, then checks both the screen (shown panels,
 * texts, lock objects) and the save held in SaveData. Each test begins with Start, and many change
 * the save directly and then call Reload so the menu is built again from that save. Reload sets
 * FrontEnd.NEXT_MODEL before it loads, which lets a test open the menu on the levels or shop
 * panel. Store and Facebook answers come from the test side, and one test raises the store's
 * success event itself. The test that sets Engine hooks clears them in a finally block, so later
 * tests run without them.
 */
using System;
using UnityEngine;
using Xunit;

// The front end, played through the FrontEnd scene as the host builds it.
public class FrontEndTests
{
	/// <summary>
	/// Text of the retrieval panel while it waits for the store. It shows on a tap given 0 frames,
	/// is gone one frame later, and comes back when Close resets the panel.
	/// </summary>
	const string WAIT = "PLEASE WAIT WHILE WE CHECK FOR YOUR PURCHASE INFORMATION";

	static void Start()
	{
		Play.Start("FrontEnd");
	}

	// Loads the menu again over the save kept in memory, as the game's own fades do.
	static void Reload(FrontEnd.eStartingModel model = FrontEnd.eStartingModel.MAIN)
	{
		// NEXT_MODEL is set before LoadLevel, so the rebuilt menu opens on that panel. The 40
		// frames after the load run before any test reads the new scene.
		FrontEnd.NEXT_MODEL = model;
		Application.LoadLevel("FrontEnd");
		Play.Frames(40);
	}

	static bool Locked(int world)
	{
		// activeSelf reads the lock object's own flag and not its parents' flags, so the answer is
		// the same whichever menu panel is showing.
		return Play.Find("OBJ_World" + world + "/OBJ_Lock").activeSelf;
	}

	static bool Blocked(int level)
	{
		// Reads the enabled state of the blocker's collider rather than whether it is visible, so
		// this reports whether the blocker can take the tap.
		return Play.Find("OBJ_LevelButton" + level + "/OBJ_Blocker").collider.enabled;
	}

	[Fact]
	public void MenuStartShowsPanelsRiderMusicAndOnlyWorldOneOpen()
	{
		// Log returns what was written while Start ran, so any exception during the menu's
		// start-up fails the test. A fresh save has 0 bucks, only world 1 open and "00" stars for
		// world 1, and level button 7 is wired to PlayLevel.
		string log = Play.Log(delegate { Start(); });

		Assert.DoesNotContain("Exception", log);
		Assert.Equal(0, SaveData.Instance().SpangledBucks);
		Assert.True(Play.Shown("OBJ_MainPanel") && Play.Shown("OBJ_LogoHill") && Play.Shown("OBJ_LogoBill"));
		Assert.True(Play.Find("FBX_FrontEndBill").animation.isPlaying);
		Assert.True(Play.Find("_MusicObject").GetComponent<AudioSource>().isPlaying);
		Assert.False(Locked(1));
		Assert.True(Locked(2) && Locked(3));
		Assert.Equal("00", Play.Text("OBJ_World1/OBJ_WorldStars"));
		Assert.Equal("PlayLevel", Play.Find("OBJ_LevelButton7").GetComponent<UIButton>().methodToInvoke);
	}

	[Fact]
	public void WorldOpensAfterPreviousLevelTenAndWorldsPastTwoNeedTheFullGame()
	{
		Start();
		// Level 10 of world 1 done with 2 stars opens world 2. World 2's star text is two digits,
		// "03" for the 3 stars of its level 10. World 3 stays locked until SetHasBoughtGame, and
		// world 4 stays locked after that, with no world-3 level saved as done.
		SaveData.Instance().SetLevelCompletion(1, 10, 2);
		SaveData.Instance().SetLevelCompletion(2, 10, 3);
		Reload();
		Assert.False(Locked(2));
		Assert.Equal("03", Play.Text("OBJ_World2/OBJ_WorldStars"));
		Assert.True(Locked(3));

		SaveData.Instance().SetHasBoughtGame(true);
		Reload();
		Assert.False(Locked(3));
		Assert.True(Locked(4));
	}

	[Fact]
	public void WorldShowsItsLevelsAndALevelFadesIntoItsScene()
	{
		Start();
		// Level 1 is saved with 2 stars, so its button lights star 2 but not star 3. Levels 1 and
		// 2 are open and level 3 is blocked.
		SaveData.Instance().SetLevelCompletion(1, 1, 2);
		Play.Tap("OBJ_Play");
		Play.Tap("OBJ_World1/OBJ_ButtonReciever");

		Assert.True(Play.Shown("OBJ_LevelsPanel"));
		Assert.Equal("Back Yard", Play.Text("OBJ_LevelsPanel/OBJ_LevelTitle"));
		Assert.True(Play.Find("OBJ_LevelButton1/OBJ_Star2").renderer.enabled);
		Assert.False(Play.Find("OBJ_LevelButton1/OBJ_Star3").renderer.enabled);
		Assert.False(Blocked(1) || Blocked(2));
		Assert.True(Blocked(3));

		Play.Tap("OBJ_LevelsPanel/OBJ_Back");
		Assert.True(Play.Shown("OBJ_WorldsPanel"));
		Play.Tap("OBJ_World1/OBJ_ButtonReciever");
		// Tapping level 2 loads LVL_1-2 and stores 2 as the save's current level.
		Play.Tap("OBJ_LevelButton2", 60);
		Assert.Equal("LVL_1-2", Application.loadedLevelName);
		Assert.Equal(2, SaveData.Instance().CurrentLevel);
	}

	[Fact]
	public void ShopBuysWithBucksEquipsAndBuzzesWhenTooFew()
	{
		Start();
		// With 150 bucks, bike 3 costs 100 and leaves 50. Buying owns and equips it at once, and
		// its tag then reads NEW with the Equip button shown.
		SaveData.Instance().SpangledBucks = 150;
		Play.Tap("OBJ_Shop");
		Play.Tap("OBJ_BikeShopObject03(Clone)/OBJ_ButtonTrigger");
		Assert.True(Play.Find("OBJ_StorePanel/OBJ_Buy").activeSelf);
		Play.Tap("OBJ_StorePanel/OBJ_Buy");

		Assert.Equal(50, SaveData.Instance().SpangledBucks);
		Assert.Equal("50", Play.Text("OBJ_ShopBG/OBJ_MoneyText"));
		Assert.True(SaveData.Instance().GetOwnsBike(3));
		Assert.Equal(3, SaveData.Instance().CurrBikeID);
		Assert.Equal("NEW", Play.Text("OBJ_BikeShopObject03(Clone)/OBJ_MoneyText"));
		Assert.True(Play.Find("OBJ_StorePanel/OBJ_Equip").activeSelf);

		Play.Tap("OBJ_CostumeShop");
		// With 50 left, the Buy tap on the Ringmaster costume (slot 3) changes nothing: the bucks
		// stay at 50, the costume is not owned and costume 1 stays equipped.
		Play.Tap("OBJ_CostumeShopObject03(Clone)/OBJ_ButtonTrigger");
		Assert.Equal("Ringmaster", Play.Text("OBJ_StorePanel/OBJ_Title"));
		Play.Tap("OBJ_StorePanel/OBJ_Buy");
		Assert.Equal(50, SaveData.Instance().SpangledBucks);
		Assert.False(SaveData.Instance().GetOwnsCostume(3));
		Assert.Equal(1, SaveData.Instance().CurrCostumeID);
	}

	[Fact]
	public void OptionsToggleAndSaveAndDeleteSaveAsksFirst()
	{
		Start();
		Play.Tap("OBJ_Options");
		// Each toggle writes its save flag and swaps its own marker: the mute X objects show, the
		// music source is muted and the right-hand button replaces the left one.
		Play.Tap("OBJ_MuteSound");
		Play.Tap("OBJ_MuteMusic");
		Play.Tap("OBJ_FlipHandLeft");
		Assert.True(SaveData.Instance().MutedSFX && SaveData.Instance().MutedMusic && SaveData.Instance().LeftHanded);
		Assert.True(Play.Find("OBJ_MuteSound/OBJ_X").activeSelf && Play.Find("OBJ_MuteMusic/OBJ_X").activeSelf);
		Assert.True(Play.Find("_MusicObject").GetComponent<AudioSource>().mute);
		Assert.True(Play.Find("OBJ_FlipHandRight").activeSelf);
		Assert.False(Play.Find("OBJ_FlipHandLeft").activeSelf);

		SaveData.Instance().SpangledBucks = 70;
		Play.Tap("OBJ_DeleteSaveButton");
		Assert.True(Play.Shown("OBJ_DeleteSave"));
		// Keep closes the prompt and leaves the 70 bucks as they were.
		Play.Tap("OBJ_DeleteSave/OBJ_Keep");
		Assert.False(Play.Shown("OBJ_DeleteSave"));
		Assert.Equal(70, SaveData.Instance().SpangledBucks);

		Play.Tap("OBJ_DeleteSaveButton");
		// Delete wipes the save: the bucks go back to 0, left-handed is cleared,
		// HasCompletedLevel(0, 10) gives 1 and the main panel shows.
		Play.Tap("OBJ_DeleteSave/OBJ_Delete", 80);
		Assert.Equal(0, SaveData.Instance().SpangledBucks);
		Assert.False(SaveData.Instance().LeftHanded);
		Assert.Equal(1, SaveData.Instance().HasCompletedLevel(0, 10));
		Assert.True(Play.Shown("OBJ_MainPanel"));
	}

	[Fact]
	public void FacebookAcceptLogsInGrantsFacebikeAndLaterBuysPost()
	{
		Start();
		// With 100 bucks, the Buy tap on bike 2 opens the Facebook prompt and does not take the
		// bucks.
		SaveData.Instance().SpangledBucks = 100;
		Play.Tap("OBJ_Shop");
		Play.Tap("OBJ_BikeShopObject02(Clone)/OBJ_ButtonTrigger");
		Play.Tap("OBJ_StorePanel/OBJ_Buy");
		Assert.True(Play.Shown("OBJ_PanelBG"));

		// The publish permission is asked only after the log-in's answer.
		string log = Play.Log(delegate { Play.Tap("OBJ_PanelBG/OBJ_Accept", 0); });
		Assert.Contains("log in with read permissions: email", log);
		Assert.DoesNotContain("reauthorize with publish permissions", log);
		// Ten frames let the log-in answer arrive. After that the session holds publish_stream, a
		// post is written, bike 2 is owned and equipped, its tag reads NEW and the prompt closes.
		log = Play.Log(delegate { Play.Frames(10); });
		Assert.True(FacebookAndroid.isSessionValid());
		Assert.Contains("publish_stream", FacebookAndroid.getSessionPermissions());
		Assert.Contains("[Facebook stand-in] post", log);
		Assert.True(SaveData.Instance().GetOwnsBike(2));
		Assert.Equal(2, SaveData.Instance().CurrBikeID);
		Assert.Equal("NEW", Play.Text("OBJ_BikeShopObject02(Clone)/OBJ_MoneyText"));
		Assert.False(Play.Shown("OBJ_PanelBG"));

		// With the session still open, buying bike 3 writes a post that names the bike.
		Play.Tap("OBJ_BikeShopObject03(Clone)/OBJ_ButtonTrigger");
		log = Play.Log(delegate { Play.Tap("OBJ_StorePanel/OBJ_Buy"); });
		Assert.Contains("I just bought the Dirt Bike", log);
	}

	[Fact]
	public void FacebookDenyClosesThePromptAndPostsNothing()
	{
		Start();
		SaveData.Instance().SpangledBucks = 100;
		Play.Tap("OBJ_ExtrasButton");
		Play.Tap("OBJ_Extras/OBJ_Facebook");
		// Deny closes the prompt without a session. A later bike 3 purchase then writes no post,
		// and bike 2 stays unowned.
		Play.Tap("OBJ_PanelBG/OBJ_Deny");
		Assert.False(Play.Shown("OBJ_PanelBG"));
		Play.Tap("OBJ_Shop");
		Play.Tap("OBJ_BikeShopObject03(Clone)/OBJ_ButtonTrigger");
		string log = Play.Log(delegate { Play.Tap("OBJ_StorePanel/OBJ_Buy"); });

		Assert.False(FacebookAndroid.isSessionValid());
		Assert.False(SaveData.Instance().GetOwnsBike(2));
		Assert.DoesNotContain("[Facebook stand-in] post", log);
	}

	[Fact]
	public void FullGameBuyFailsUnpaidAndTheStoresSuccessOpensWorldsPastTwo()
	{
		Start();
		SaveData.Instance().SetLevelCompletion(1, 10, 2);
		SaveData.Instance().SetLevelCompletion(2, 10, 3);
		Reload();
		Play.Tap("OBJ_Play");
		// The tap given 0 frames shows WAIT before the store answers, and one frame later the
		// offer to buy the full game replaces it.
		Play.Tap("OBJ_Premium", 0);
		Assert.Equal(WAIT, Play.Text("TXT_Description"));
		Play.Frames(1);
		Assert.StartsWith("Would you like to buy the full", Play.Text("TXT_Description"));

		// With no store success, the buy reports its error. After 80 frames the save is still
		// unbought and world 3 still locked.
		Play.Tap("OBJ_RetrievalPanel/OBJ_BuyFull", 1);
		Assert.StartsWith("Purchase failed with error: ", Play.Text("TXT_Description"));
		Play.Frames(80);
		Assert.False(SaveData.Instance().HasBoughtGame());
		Assert.True(Locked(3));

		// The store's own success answer, played by the test.
		Play.Tap("OBJ_Play");
		Play.Tap("OBJ_Premium", 1);
		Play.Tap("OBJ_RetrievalPanel/OBJ_BuyFull", 0);
		// The event carries the full game's product id with the Purchased state. The panel then
		// thanks the player, and after 80 frames the save is bought and world 3 is open.
		GoogleIABManager.purchaseSucceededEvent(new GooglePurchase() { productId = "full.game.purchase", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		Assert.StartsWith("You've now bought", Play.Text("TXT_Description"));
		Play.Frames(80);
		Assert.True(SaveData.Instance().HasBoughtGame());
		Assert.False(Locked(3));
	}

	[Fact]
	public void PurchaseCheckFindsARecordedPurchaseAndCloseResetsThePanel()
	{
		Start();
		Play.Tap("OBJ_Options");
		Play.Tap("OBJ_Restore");
		// With nothing recorded, the restore finds no purchase. Close then puts the text back to
		// WAIT and hides the buy button, so the next check starts from a clean panel.
		Assert.StartsWith("No successful purchases were found", Play.Text("TXT_Description"));
		Play.Tap("OBJ_RetrievalPanel/OBJ_Close");
		Assert.Equal(WAIT, Play.Text("TXT_Description"));
		Assert.False(Play.Find("OBJ_RetrievalPanel/OBJ_BuyFull").activeSelf);

		// Once a purchase of the full game is recorded, the same restore reports it found and sets
		// the bought flag before any frame passes.
		GoogleIAB.RecordPurchaseForTest("full.game.purchase");
		Play.Tap("OBJ_Restore");
		Assert.Equal("Purchase successfully found! Reloading...", Play.Text("TXT_Description"));
		Assert.True(SaveData.Instance().HasBoughtGame());
	}

	[Fact]
	public void SavePastWorldTwoUnboughtIsSentBackToTwoTen()
	{
		Start();
		// World 5, level 4 is past world 2 while the game is unbought, so opening on the levels
		// panel moves the save back to world 2, level 10 and shows world 2's title.
		SaveData.Instance().CurrentWorld = 5;
		SaveData.Instance().CurrentLevel = 4;
		Reload(FrontEnd.eStartingModel.LEVELS);

		Assert.Equal(2, SaveData.Instance().CurrentWorld);
		Assert.Equal(10, SaveData.Instance().CurrentLevel);
		Assert.Equal("Swamp", Play.Text("OBJ_LevelsPanel/OBJ_LevelTitle"));
	}

	[Fact]
	public void ExtrasLinksPromosCreditsAndQuit()
	{
		string url = null;
		bool quit = false;
		Start();
		// The hooks record the opened link and the quit so the test can read them, and the finally
		// block clears both hooks.
		Engine.OnOpenURL = delegate(string u) { url = u; };
		Engine.OnQuit = delegate { quit = true; };
		try
		{
			Play.Tap("OBJ_ExtrasButton");
			Assert.True(Play.Shown("OBJ_Extras"));
			Play.Tap("OBJ_Extras/OBJ_Twitter");
			Assert.Equal("https://studio.example/twitter", url);
			// A second tap on Extras closes the panel it opened.
			Play.Tap("OBJ_ExtrasButton");
			Assert.False(Play.Shown("OBJ_Extras"));

			Play.Tap("OBJ_Quit");
			Assert.True(quit);

			Play.Tap("OBJ_ExtrasButton");
			// Promo 2 fades into level 7 of world 2.
			Play.Tap("OBJ_Extras/OBJ_Promo2", 60);
			Assert.Equal("LVL_2-7", Application.loadedLevelName);
		}
		finally
		{
			Engine.OnOpenURL = null;
			Engine.OnQuit = null;
		}
	}

	[Fact]
	public void CreditsFadeThereAndTheMenuKeepsItsMusicOffComingBack()
	{
		Start();
		Play.Tap("OBJ_ExtrasButton");
		Play.Tap("OBJ_Extras/OBJ_Credits", 60);
		Assert.Equal("Credits", Application.loadedLevelName);

		// The music is stopped before the fade back, so the check shows that loading the menu does
		// not start it again.
		SFXManager.Instance().StopMusic();
		TransitionManager.Instance().FadeToScene("FrontEnd", 0, 0.667f, 0.667f);
		Play.Frames(60);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.False(Play.Find("_MusicObject").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void FromALevelBackToMenuOrShopAndNextLevelAfterAWin()
	{
		Start();
		Play.ToFirstLevel();
		// From 1-1, the pause menu's shop exit opens the menu on the store. Its back button, wired
		// to ReturnToMain, then shows the levels panel.
		Play.Tap("OBJ_PauseButton", 15);
		Play.Tap("OBJ_MenuExit/OBJ_ToShop", 60);
		Assert.True(Play.Shown("OBJ_StorePanel"));
		Play.Tap("OBJ_StorePanel/OBJ_BackToMain", 20);
		Assert.True(Play.Shown("OBJ_LevelsPanel"));
		Assert.Equal("ReturnToMain", Play.Find("OBJ_StorePanel/OBJ_BackToMain").GetComponent<UIButton>().methodToInvoke);

		Play.Tap("OBJ_LevelButton1", 60);
		Play.Tap("OBJ_PauseButton", 15);
		// The menu exit from a level also lands on the levels panel and not the main panel.
		Play.Tap("OBJ_MenuExit/OBJ_ToMenu", 60);
		Assert.True(Play.Shown("OBJ_LevelsPanel"));
		Assert.False(Play.Shown("OBJ_MainPanel"));

		// A win of 1-10 (as LevelCompleter leaves it), then the shop: its back button leads to world 2's levels.
		SaveData.Instance().CurrentLevel = 10;
		SaveData.Instance().SetLevelCompletion(1, 10, 3);
		FrontEnd.BeatLastLevel = true;
		Reload(FrontEnd.eStartingModel.SHOP);
		Play.Tap("OBJ_StorePanel/OBJ_BackToMain");
		Assert.Equal("Swamp", Play.Text("OBJ_LevelsPanel/OBJ_LevelTitle"));

		Play.Tap("OBJ_LevelButton1", 60);
		// ToNextLevel from 2-1 loads 2-2 after 60 frames.
		GameManager.Instance().ToNextLevel();
		Play.Frames(60);
		Assert.Equal("LVL_2-2", Application.loadedLevelName);
	}

}
