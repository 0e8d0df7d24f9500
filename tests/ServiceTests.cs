/*
 * Runs the game through the Play helpers and checks its services end to end: settings survive a
 * quit and restart, the save file is written when a level is left, sign-in submits summed scores,
 * social posts obey permissions and length, analytics sessions follow the app's lifecycle, the
 * expansion screen handles each storage case, scene fades refuse overlapping requests, and the
 * data XML round-trips. Most tests begin with Play.Start, which deletes the save file and resets
 * the engine and the platform plugins, so their outcomes do not depend on earlier tests. The few
 * tests that only call Engine.Reset also reset the one plugin they use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Services: save data, game services, social, analytics, expansion files, scene fades, data XML.
public class ServiceTests
{
	/// <summary>
	/// Enters level 1-1 through the menus and leaves by pause and exit; the 60 frames on the last
	/// tap give the scene change back to FrontEnd time to finish before the scene name is checked.
	/// </summary>
	static void ToLevelAndBack()
	{
		Play.ToFirstLevel();
		Assert.Equal("LVL_1-1", Application.loadedLevelName);
		Play.Tap("OBJ_PauseButton", 15);
		Play.Tap("OBJ_MenuExit/OBJ_ToMenu", 60);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	// Save data
	[Fact]
	public void SettingsSavedOnQuitAreThereWhenTheGameStartsAgain()
	{
		Play.Start("FrontEnd");
		Play.Tap("OBJ_Options");
		Play.Tap("OBJ_MuteSound");
		Play.Tap("OBJ_FlipHandLeft");
		// Quitting before Restart is what writes the settings, because Restart keeps the save file
		// that Start would delete.
		Application.Quit();

		Play.Restart("FrontEnd");

		Assert.True(SaveData.Instance().MutedSFX);
		Assert.True(SaveData.Instance().LeftHanded);
		// With left-handed on, the options panel shows the button that flips back to the right
		// hand.
		Assert.True(Play.Find("OBJ_FlipHandRight").activeSelf);
	}

	[Fact]
	public void SaveIsWrittenWhenALevelIsLeft()
	{
		Play.Start("FrontEnd");
		string save = PreviewLabs.PlayerPrefs.FilePath;
		Play.Tap("OBJ_Options");
		Play.Tap("OBJ_MuteMusic");
		// Changing an option alone leaves the file unwritten; the file only appears after the
		// level round trip below.
		Assert.False(File.Exists(save));

		Play.Tap("OBJ_OptionsPanel/OBJ_Back");
		ToLevelAndBack();
		// The save file stores each entry as a key, a tab and a value, so muted music reads as
		// MutedMUS, a tab and 1.
		Assert.Contains("MutedMUS\t1", File.ReadAllText(save));
		Assert.Contains("CurrentLevel\t1", File.ReadAllText(save));
	}

	[Fact]
	public void DeletedSaveKeepsBikeAndCostumeOneOwnedAfterRestart()
	{
		Play.Start("FrontEnd");
		Play.Tap("OBJ_Options");
		Play.Tap("OBJ_MuteSound");
		// Flushing first puts the muted setting on disk, so the checks after the restart show
		// deletion removing data that was really written.
		PreviewLabs.PlayerPrefs.Flush();
		Play.Tap("OBJ_DeleteSaveButton");
		Play.Tap("OBJ_DeleteSave/OBJ_Delete", 80);

		Play.Restart("FrontEnd");

		Assert.False(SaveData.Instance().MutedSFX);
		// Bike 1 and costume 1 still count as owned on the emptied save, so deleting must not take
		// them away.
		Assert.True(SaveData.Instance().GetOwnsBike(1));
		Assert.True(SaveData.Instance().GetOwnsCostume(1));
	}

	// Game services
	[Fact]
	public void SignInOnALaterFrameReportsWorldScoresTotalAndFinishedWorlds()
	{
		Play.Start("FrontEnd");
		// Scores are summed per world: world 1 gets 120 + 30 = 150, world 2 gets 80, and the total
		// leaderboard gets 150 + 80 = 230.
		SaveData.Instance().SetScore(1, 1, 120);
		SaveData.Instance().SetScore(1, 10, 30);
		SaveData.Instance().SetScore(2, 3, 80);
		// Completing level 10 of world 1 marks that world as finished, so only the world 1
		// achievement unlocks; world 2 has a score but no completion.
		SaveData.Instance().SetLevelCompletion(1, 10, 2);
		SaveData.Instance().SendSavesToFile();

		// A single frame lets the test see the player still signed out, before sign-in completes
		// on a later frame.
		Play.Restart("FrontEnd", 1);
		Assert.False(GoalTracker.Instance.IsPlayerAuthenticated());
		Play.Frames(3);

		Assert.True(GoalTracker.Instance.IsPlayerAuthenticated());
		Assert.Equal(150L, PlayGameServices.SubmittedScores["LEADERBOARD_ID_WORLD_1"]);
		Assert.Equal(80L, PlayGameServices.SubmittedScores["LEADERBOARD_ID_WORLD_2"]);
		Assert.Equal(230L, PlayGameServices.SubmittedScores["LEADERBOARD_ID_TOTAL"]);
		Assert.Equal(new List<string> { "ACHIEVEMENT_ID_WORLD_1" }, PlayGameServices.UnlockedAchievements);
		Play.Tap("OBJ_ExtrasButton");
		// Only the button tap is captured, so both the leaderboard listing and the analytics event
		// must come from that press.
		string log = Play.Log(() => Play.Tap("OBJ_Extras/OBJ_GameServices"));
		Assert.Contains("leaderboards: LEADERBOARD_ID_WORLD_1: 150", log);
		Assert.Contains("[Flurry] event: Clicked Game Services Button {Already Logged In=true}", log);
	}

	[Fact]
	public void FailedSignInIsLoggedAndLeavesThePlayerSignedOut()
	{
		// No scene is loaded here; Check is called directly while the error is set, and the two
		// frames let the failure reach the log.
		Engine.Reset();
		PlayGameServices.ResetForTest();
		PlayGameServices.SignInError = "network down";

		string log = Play.Log(() => { GoalTracker.Instance.Check(); Play.Frames(2); });

		Assert.Contains("Failed GS Authentication with error: network down", log);
		Assert.False(GoalTracker.Instance.IsPlayerAuthenticated());
	}

	// Social
	[Fact]
	public void FacebookPostsOnlyWithThePublishPermission()
	{
		Engine.Reset();
		FacebookAndroid.ResetForTest();
		SocialNetworking social = SocialNetworking.Instance();

		// Logging in without requesting any permissions grants only email, which is not enough to
		// post.
		social.FBLogin(new string[0]);
		Play.Frames(1);
		Assert.Equal(new List<object> { "email" }, social.FBGetCurrentPermissions());
		Assert.DoesNotContain("[Facebook stand-in] post", Play.Log(() => social.FBPostMessageToWall("hello")));

		// Reauthorizing with publish_stream takes effect after a frame, and after that the same
		// post goes through.
		social.FBReauthorizeWithPublishPermissions(new string[] { "publish_stream" }, FacebookSessionDefaultAudience.Friends);
		Play.Frames(1);
		Assert.Contains("[Facebook stand-in] post message: hello", Play.Log(() => social.FBPostMessageToWall("hello")));
	}

	[Fact]
	public void TwitterPostsStatusesOf140CharactersAtMostWithAnImage()
	{
		Engine.Reset();
		TwitterAndroid.ResetForTest();
		SocialNetworking social = SocialNetworking.Instance();
		social.TWInitialize("key", "secret");
		TwitterAndroid.showLoginDialog();
		Play.Frames(1);
		Assert.True(social.TWIsLoggedIn());
		List<object> posted = new List<object>();
		// Each finished Twitter request adds its result here, so the count shows how many posts
		// went out.
		TwitterManager.requestDidFinishEvent += posted.Add;

		// At 141 characters this status is one over the limit and is dropped, so the 140-character
		// post with an image is the only one to finish.
		social.TWPostStatusUpdate(new string('a', 141));
		social.TWPostStatusUpdate(new string('b', 140), "_Textures/_LoadingScreens/TEX_LoadingBG_00");
		Play.Frames(1);

		Assert.Single(posted);
		Assert.Contains("bbb, image of ", (string)posted[0]);
	}

	// Analytics
	[Fact]
	public void AnalyticsSessionRunsWithTheApp()
	{
		// Each lifecycle step is captured separately, so each log holds only the session event
		// that this step causes.
		Assert.Contains("[Flurry] start session", Play.Log(() => Play.Start("FrontEnd")));
		Assert.Contains("[Flurry] end session", Play.Log(() => Program.AppPause(true)));
		Assert.Contains("[Flurry] start session", Play.Log(() => Program.AppPause(false)));
		Assert.Contains("[Flurry] end session", Play.Log(Application.Quit));
	}

	[Fact]
	public void AnalyticsSampleButtonWarnsOffDeviceAndCallsNothingNative()
	{
		Play.Start(OtherScenes.Analytics);
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

		string log = Play.Log(() =>
		{
			// A press and a release at the screen centre, one frame apart, tap the sample's
			// button; on the editor platform this must only print a warning.
			Input.SetMouse(centre, true);
			Play.Frames(1);
			Input.SetMouse(centre, false);
			Play.Frames(1);
		});

		Assert.Contains("events will be reported only from device", log);
		Assert.DoesNotContain("Exception", log);
	}

	// Expansion files
	static string ObbFolder()
	{
		// Removes any folder left by an earlier run and points the downloader at it without
		// creating it, so the folder's absence reads as unavailable storage until a test creates
		// it.
		string folder = Path.Combine(Path.GetTempPath(), "game-test-obb");
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		GooglePlayDownloader.StorageFolder = folder;
		return folder;
	}

	[Fact]
	public void ExpansionScreenLoadsThePresentMainFileAndGoesToTheFrontEnd()
	{
		string folder = ObbFolder();
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "main.1.game.obb"), "obb");
		// Zero frames here so the platform can switch to Android before the scene's first frame;
		// with the default 40 frames the screen would first show its off-Android message.
		Play.Start(OtherScenes.Expansion, 0);
		Application.platform = RuntimePlatform.Android;

		Play.Frames(40);

		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// The storage folder is static, so it is restored for later tests.
		GooglePlayDownloader.StorageFolder = "obb";
	}

	[Fact]
	public void ExpansionScreenExplainsEachMissingCaseAndConfirmWaitsForTheFile()
	{
		string folder = ObbFolder();
		bool quit = false;
		Play.Start(OtherScenes.Expansion);
		// Deny quits the application, so the quit hook is replaced to record the quit instead.
		Engine.OnQuit = delegate { quit = true; };
		Assert.StartsWith("Use GooglePlayDownloader only on Android", Play.Text("TXT_Message"));
		Assert.True(Play.Find("OBJ_Deny").activeSelf);

		// Switching to Android while the folder is still missing gives the external storage
		// message.
		Application.platform = RuntimePlatform.Android;
		Play.Frames(1);
		Assert.Equal("External storage is not available!", Play.Text("TXT_Message"));

		// Once the folder exists but holds no main file, the screen asks for the download.
		Directory.CreateDirectory(folder);
		Play.Frames(1);
		Assert.StartsWith("Hill Bill requires a download", Play.Text("TXT_Message"));
		Play.Tap("OBJ_Confirm", 30);
		// Confirm keeps the expansion scene and hides the button while it waits for a main file.
		Assert.Equal(OtherScenes.Expansion, Application.loadedLevelName);
		Assert.Equal("Please Wait...", Play.Text("TXT_Message"));
		Assert.False(Play.Find("OBJ_Confirm").activeSelf);
		// A main file that can't be read: the error offers the checkmark, which retries.
		string main = Path.Combine(folder, "main.1.game.obb");
		File.CreateSymbolicLink(main, Path.Combine(folder, "gone"));
		Play.Frames(30);
		Assert.StartsWith("Download returned www error", Play.Text("TXT_Message"));
		// With a readable file in place of the dangling link, the retry loads it and moves on to
		// FrontEnd.
		File.Delete(main);
		File.WriteAllText(main, "obb");
		Play.Tap("OBJ_Confirm", 30);
		Assert.Equal("FrontEnd", Application.loadedLevelName);

		// A fresh start of the screen checks the deny path on its own.
		Play.Start(OtherScenes.Expansion);
		Play.Tap("OBJ_Deny");
		Assert.True(quit);
		Engine.OnQuit = null;
		GooglePlayDownloader.StorageFolder = "obb";
	}

	// Scene fades
	[Fact]
	public void SceneFadeRefusesRequestsWhileItFadesOutLoadsAndFadesIn()
	{
		Play.Start("FrontEnd");
		Play.Tap("OBJ_Play");
		Play.Tap("OBJ_World1/OBJ_ButtonReciever");
		TransitionManager fade = TransitionManager.Instance();

		// Only 5 frames pass after the tap, so the fade out is still running when the second
		// request is made.
		string log = Play.Log(() => Play.Tap("OBJ_LevelButton1", 5));
		Assert.True(fade.IsFading);
		Assert.False(fade.FadeToScene("Credits", 0f, 1f, 1f));
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		log += Play.Log(() => Play.Frames(30));
		// After 30 more frames the level has loaded but the fade in is still running; 30 further
		// frames end it.
		Assert.Equal("LVL_1-1", Application.loadedLevelName);
		Assert.True(fade.IsFading);
		log += Play.Log(() => Play.Frames(30));
		Assert.False(fade.IsFading);
		Assert.True(fade.TextureCount > 0);
		Assert.DoesNotContain("Exception", log);

		Play.Tap("OBJ_PauseButton", 15);
		Play.Tap("OBJ_MenuExit/OBJ_ToMenu", 60);
		// LastScene names the scene that was left, which is the level here, once the fade back to
		// the menu has run.
		Assert.Equal("LVL_1-1", fade.LastScene);
	}

	// Data XML
	[Fact]
	public void DataXmlWrittenBackReadsAgainTheSame()
	{
		Engine.Reset();
		DataManager data = DataManager.Instance();

		// Each collection is serialized, deserialized and serialized again; equal strings show
		// that nothing is lost, and the field checks catch values that both passes could drop in
		// the same way.
		string worlds = WorldsCollection.SerializeToXML(data.Worlds);
		WorldsCollection worldsAgain = new WorldsCollection().DeserializeFromString(worlds);
		Assert.Equal(worlds, WorldsCollection.SerializeToXML(worldsAgain));
		Assert.Equal(data.Worlds.WorldList[1].Name, worldsAgain.WorldList[1].Name);
		Assert.Equal(data.Worlds.WorldList[0].Levels[9].Scores, worldsAgain.WorldList[0].Levels[9].Scores);

		string shop = ShopCollection.SerializeToXML(data.Shop);
		ShopCollection shopAgain = new ShopCollection().DeserializeFromString(shop);
		Assert.Equal(shop, ShopCollection.SerializeToXML(shopAgain));
		Assert.Equal(data.Shop.Bikes.GetBikeByID(3).Cost, shopAgain.Bikes.GetBikeByID(3).Cost);
		Assert.Equal(data.Shop.Costumes.CostumeList.Count, shopAgain.Costumes.CostumeList.Count);

		string social = SocialPostCollection.SerializeToXML(data.SocialData);
		SocialPostCollection socialAgain = new SocialPostCollection().DeserializeFromString(social);
		Assert.Equal(social, SocialPostCollection.SerializeToXML(socialAgain));
		Assert.Equal(data.SocialData.GetPostInfo("Bike").Message, socialAgain.GetPostInfo("Bike").Message);
	}
}
