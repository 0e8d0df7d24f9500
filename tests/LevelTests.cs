/*
 * Plays the levels through the input the host supplies: a mouse or touch state set for each frame,
 * collisions and triggers sent through Engine, and wheel ground contact set by hand. The helpers
 * build on each other: EnterLevel comes in through the menu, SkipToPlacement passes the cutscene,
 * the camera glide and the three 1-1 tutorials, ToPlacement joins these two, and ToTrack also
 * confirms the start. Outcomes are read from GameManager, SaveData, shown objects and the clips
 * playing in the _AudioObjects pool. LoadLevel and Win set up a level and its end directly, so the
 * scoring rules can be checked without riding.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Levels, obstacles, effects and audio, played as the host does.
public class LevelTests
{
	/// <summary>
	/// A property, so it is read again on each use and gives the current level's rider after a
	/// reload.
	/// </summary>
	static PlayerController Rider { get { return GameManager.Instance().GetPlayerReference(); } }
	static Rigidbody Body { get { return Play.Find("OBJ_Player").GetComponent<Rigidbody>(); } }

	// From the menu into 1-1 (the menu unlocks the first tricks), as a player gets there.
	static void EnterLevel()
	{
		Play.Start("FrontEnd");
		Play.ToFirstLevel();
	}

	// Cutscene and glide skipped, tutorials read, start confirmed: the rider is on the track.
	static void ToTrack()
	{
		ToPlacement();
		Play.Tap("OBJ_StartButton", 2);
	}

	static void ToPlacement()
	{
		EnterLevel();
		SkipToPlacement();
	}

	// Cutscene and glide skipped, the 1-1 tutorials read.
	static void SkipToPlacement()
	{
		Play.Tap("OBJ_SkipCutscene", 20);
		Play.Tap("OBJ_SkipButton", 15);
		foreach (string t in new string[] { "OBJ_TutorialPlace", "OBJ_TutorialGo", "OBJ_TutorialTricks" })
		{
			Play.Tap(t + "/OBJ_TutorialPanel/OBJ_NextButton", 2);
		}
	}

	/// <summary>
	/// Sets one mouse position and button state, then keeps it for the given number of frames (1 by
	/// default), so each call is that many frames of the same input.
	/// </summary>
	static void Mouse(float x, float y, bool held, int frames = 1)
	{
		Input.SetMouse(new Vector3(x, y, 0f), held);
		Play.Frames(frames);
	}

	/// <summary>
	/// Takes x, y pairs. Each pair is one held frame, then the last pair is released for one more
	/// frame. Swipe(500, 300, 600, 300, 450, 300) is three held frames and a release at (450, 300).
	/// </summary>
	static void Swipe(params float[] xy)
	{
		for (int i = 0; i < xy.Length; i += 2)
		{
			Mouse(xy[i], xy[i + 1], true);
		}
		Mouse(xy[xy.Length - 2], xy[xy.Length - 1], false);
	}

	static void Hit(string a, string b, float vx, float vy)
	{
		// Sends one collision between the two named objects with velocity (vx, vy, 0), then runs
		// one frame so the handlers' effects can be seen.
		Engine.Collide(Play.Find(a), Play.Find(b), new Vector3(vx, vy, 0f));
		Play.Frames(1);
	}

	static void Enter(string a, string b)
	{
		// Sends a trigger entry from the first object into the second, then runs one frame.
		Engine.Trigger(Play.Find(a), Play.Find(b));
		Play.Frames(1);
	}

	static void Wheels(string ground)
	{
		foreach (WheelCollider w in Play.Find("OBJ_Player").GetComponentsInChildren<WheelCollider>())
		{
			// null lifts every wheel collider under the player off the ground. A name grounds all
			// of them on that object's collider.
			w.SetGround(ground != null, ground != null ? Play.Find(ground).GetComponent<Collider>() : null);
		}
	}

	static int Ambients()
	{
		// m_AmbientObjects is private to SFXManager, so it is read through Build.Get and counted
		// as a collection.
		return ((System.Collections.ICollection)Build.Get(SFXManager.Instance(), "m_AmbientObjects")).Count;
	}

	static int SoundsPlaying()
	{
		return Playing().Count;
	}

	// Up the ramp, into the air, Can Can, onto the down ramp and to rest.
	static void JumpAndLand()
	{
		// In these levels screen right is world -x, so -60 on x drives the rider forward up the
		// ramp.
		Hit("OBJ_Player", "OBJ_RampUp", -60f, 10f);
		Enter("OBJ_Player", "OBJ_TrickEnabler");
		Wheels(null);
		// From 500 to 600 and back to 450 is east then west while airborne: Can Can, worth 150.
		Swipe(500, 300, 600, 300, 450, 300);
		Play.Frames(30);
		Hit("OBJ_Player", "OBJ_RampDown", -60f, -20f);
		Wheels("OBJ_RampDown");
		// A speed of 1 is left to settle over 100 frames, so the landing is read at rest.
		Body.velocity = new Vector3(1f, 0f, 0f);
		Play.Frames(100);
	}

	[Fact]
	public void LevelStartPlaysMusicAndCutsceneWithGamePausedThenShowsHud()
	{
		EnterLevel();

		Assert.True(Play.Find("_MusicObject").GetComponent<AudioSource>().isPlaying);
		GameObject skip = Play.Find("OBJ_Cutscene1-1(Clone)/OBJ_SkipCutscene");
		// Screen space here is centred on 0, so negative x and positive y put the skip button at
		// top left.
		Assert.True(skip.transform.position.x < 0f && skip.transform.position.y > 0f, "skip button top left");
		Assert.True(GameManager.Instance().IsPaused());
		Assert.Equal("1-1", Play.Text("TXT_LevelTitle"));
		Assert.Equal("0", Play.Text("TXT_HighScore"));
		// The four tricks the menu unlocks are in the pause menu's list after the wheelie.
		Assert.Equal(5, Play.Find("TrickScrollList").GetComponent<UIScrollList>().Count);

		// The game stays paused while the cutscene plays, and skipping it unpauses the game and
		// hides it.
		Play.Tap("OBJ_SkipCutscene", 20);
		Assert.False(GameManager.Instance().IsPaused());
		Assert.False(Play.Find("OBJ_Cutscene1-1(Clone)").activeSelf);
	}

	[Fact]
	public void CutsceneEndsByItselfAndWorldFourAddsAmbients()
	{
		EnterLevel();
		// 150 frames let the cutscene end without a skip and unpause the game.
		Play.Frames(150);
		Assert.False(GameManager.Instance().IsPaused());

		Application.LoadLevel("LVL_1-2");
		Play.Frames(5);
		// Sounds playing on 1-2 are counted first, so the crowd loop on 4-1 shows up as a rise.
		int sounds = SoundsPlaying();
		Assert.Equal(0, Ambients());
		// CurrentWorld is set to 4 before the load. World 4 then gets 2 ambient objects where 1-2
		// had none.
		SaveData.Instance().CurrentWorld = 4;
		Application.LoadLevel("LVL_4-1");
		Play.Frames(5);
		Assert.Equal(2, Ambients());
		// The crowd loop starts at once (the ambients follow on their timers).
		Assert.True(SoundsPlaying() > sounds);
		Assert.Null(GameObject.Find("OBJ_Cutscene1-1(Clone)"));
	}

	[Fact]
	public void CameraGlidesToRiderThenStartPanelAndTutorialsPauseInTurn()
	{
		EnterLevel();
		Play.Tap("OBJ_SkipCutscene", 20);
		Transform cam = Camera.main.transform;
		float x = cam.position.x;
		Play.Frames(5);
		// During the glide the camera x falls, towards the rider's side of the level.
		Assert.True(cam.position.x < x, "glides towards the rider");
		Play.Tap("OBJ_SkipButton", 15);

		// Once the glide is skipped, the camera sits 20 units short of the rider on x, to 2
		// decimal places.
		Assert.Equal(Rider.transform.position.x - 20f, cam.position.x, 2);
		Assert.True(Play.Shown("OBJ_ConfirmPlacement"));
		Assert.True(Play.Shown("OBJ_TutorialPlace/OBJ_TutorialPanel"));
		// The placement tutorial pauses the game. The Go and Tricks tutorials follow in turn, and
		// reading the last one unpauses.
		Assert.True(GameManager.Instance().IsPaused());
		Play.Tap("OBJ_TutorialPlace/OBJ_TutorialPanel/OBJ_NextButton", 2);
		Assert.True(Play.Shown("OBJ_TutorialGo/OBJ_TutorialPanel"));
		Play.Tap("OBJ_TutorialGo/OBJ_TutorialPanel/OBJ_NextButton", 2);
		Play.Tap("OBJ_TutorialTricks/OBJ_TutorialPanel/OBJ_NextButton", 2);
		Assert.False(GameManager.Instance().IsPaused());

		// A level whose tutorial list has an empty slot glides as well and ends its tutorials there.
		Engine.SceneBuilder = delegate(string scene)
		{
			Program.BuildScene(scene);
			// The normal scene is built first, then slot 1 of the camera's tutorial list is
			// emptied.
			Camera.main.GetComponent<CameraController>().mTutorials[1] = null;
		};
		Application.LoadLevel("LVL_1-1");
		Play.Frames(40);
		Play.Tap("OBJ_SkipCutscene", 20);
		Play.Tap("OBJ_SkipButton", 15);
		Assert.Equal(Rider.transform.position.x - 20f, Camera.main.transform.position.x, 2);
		Play.Tap("OBJ_TutorialPlace/OBJ_TutorialPanel/OBJ_NextButton", 2);
		// With slot 1 empty, reading the first tutorial ends the run of tutorials: the game
		// unpauses and the Go tutorial never shows.
		Assert.False(GameManager.Instance().IsPaused());
		Assert.False(Play.Shown("OBJ_TutorialGo/OBJ_TutorialPanel"));
	}

	[Fact]
	public void DragRiderAlongPlacementPanCameraWithinLimitsAndStartSavesSpot()
	{
		ToPlacement();
		Camera cam = Camera.main;
		// On a phone the press on the rider is read from the first touch.
		Application.platform = RuntimePlatform.Android;
		float riderX = Rider.transform.position.x;
		Vector3 p = cam.WorldToScreenPoint(Rider.transform.position);
		// Finger 0 presses on the rider's screen point and moves 50 pixels right, which drags the
		// rider to lower world x.
		Touch(TouchPhase.Began, p.x, p.y, 0);
		Touch(TouchPhase.Moved, p.x + 50f, p.y, 0);
		Touch(TouchPhase.Ended, p.x + 50f, p.y, 0);
		Assert.True(Rider.transform.position.x < riderX - 1f, "touch drags the rider");
		// Back on the editor platform, the mouse drives the next drag.
		Application.platform = RuntimePlatform.WindowsEditor;

		p = cam.WorldToScreenPoint(Rider.transform.position);
		Mouse(p.x, p.y, true);
		Mouse(p.x + 100f, p.y, true);
		Mouse(p.x + 100f, p.y, false);
		Assert.True(Rider.transform.position.x < -5f, "rider dragged right (towards -x)");
		// The drag leaves a ghost clone, which confirming the start removes.
		Assert.True(GameObject.Find("OBJ_Ghost(Clone)") != null);

		// Dragging elsewhere pans the camera with the finger (screen left is world +x), up to the level's limit (100 on 1-1).
		float camX = cam.transform.position.x;
		Mouse(800, 500, true);
		Mouse(700, 500, true);
		Mouse(700, 500, false);
		Assert.True(cam.transform.position.x < camX, "camera panned");
		// Five pans of 800 pixels each push the camera to its limit, where it holds at 100.
		for (int i = 0; i < 5; ++i)
		{
			Mouse(100, 500, true);
			Mouse(900, 500, true);
			Mouse(900, 500, false);
		}
		Assert.Equal(100f, cam.transform.position.x, 2);

		Play.Tap("OBJ_StartButton", 30);
		// Start saves the rider's spot and the camera's pan x of 100.
		Assert.Equal(Rider.transform.position, SaveData.Instance().CurrLevelPlacement);
		Assert.Equal(100f, SaveData.Instance().CurrCamPanPos.x, 2);
		// The camera eases towards the rider it now follows.
		Assert.True(cam.transform.position.x < 60f, "camera follows the rider");
		Assert.Null(GameObject.Find("OBJ_Ghost(Clone)"));
	}

	[Fact]
	public void GoAcceleratesOnTheGroundThenAirAndALandingAtRestWins()
	{
		ToTrack();
		Play.Tap("OBJ_RRevMeter/OBJ_GoButton", 1);
		Assert.Contains("SFX_MotorcycleGo", Playing());
		Wheels("OBJ_Ground");
		// Holding the press for 60 frames on the ground drives the rider past -20 on x.
		Mouse(600, 300, true, 60);
		Assert.True(Body.velocity.x < -20f, "accelerates towards screen right");
		// At full speed the needle has swept from 242 degrees round past 360.
		Assert.True(Play.Find("RevArrow").transform.localEulerAngles.z < 100f, "rev gauge follows the speed");
		// The altitude slider's value is above 0 while the rider is on the ground.
		Assert.True(Play.Find("AltitudeSlider").GetComponent<UISlider>().Value > 0f, "altitude bar follows the rider");
		Mouse(600, 300, false);

		// The trick enabler with no wheel grounded puts the rider in AIR. The rev meter hides, the
		// motor sound turns to idle and the rider tilts towards the air angle.
		Enter("OBJ_Player", "OBJ_TrickEnabler");
		Wheels(null);
		Play.Frames(10);
		Assert.Equal(PlayerController.ePlayerState.AIR, Rider.GetState());
		Assert.False(Play.Shown("OBJ_RRevMeter"));
		Assert.Contains("SFX_MotorcycleIdle", Playing());
		Assert.True(Rider.transform.eulerAngles.x > 1f, "turns towards the air angle");

		Hit("OBJ_Player", "OBJ_RampDown", -60f, -20f);
		Wheels("OBJ_RampDown");
		// On the down ramp at a speed of -5, the run reaches ENDING within 60 frames and the
		// landing adds 250 points.
		Body.velocity = new Vector3(-5f, 0f, 0f);
		int score = GameManager.Instance().GetScore();
		Play.Frames(60);
		Assert.Equal(PlayerController.ePlayerState.ENDING, Rider.GetState());
		Assert.Equal(score + 250, GameManager.Instance().GetScore());
	}

	static List<string> Playing()
	{
		// Names the clips whose pool sources are playing, one entry for each source, so the same
		// clip on two sources counts twice.
		List<string> clips = new List<string>();
		foreach (Transform t in Play.Find("_AudioObjects").transform)
		{
			AudioSource a = t.GetComponent<AudioSource>();
			if (a.isPlaying)
			{
				clips.Add(a.clip.name);
			}
		}
		return clips;
	}

	[Fact]
	public void SwipesGiveTheTrickThenStarFillsAndPaysWithFlyText()
	{
		ToTrack();
		// On the ground, a swipe up and back down is Hand Stand, worth 100.
		Wheels("OBJ_Ground");
		Swipe(600, 250, 600, 400, 600, 250);
		Assert.True(Play.Find("OBJ_StarOutline").transform.localScale == Vector3.one, "star starts");
		// The points are not paid at the swipe: the score is 0 then and 100 only after 40 frames,
		// when the fly text shows the trick.
		Assert.Equal(0, GameManager.Instance().GetScore());
		Play.Frames(40);
		Assert.Equal(100, GameManager.Instance().GetScore());
		Assert.Equal("Hand Stand", Play.Text("OBJ_Player/OBJ_FlyText"));
		Assert.True(Play.Shown("OBJ_Player/OBJ_FlyText"));

		// Touch on a phone: finger 1 swipes east then west in the air for Can Can.
		Application.platform = RuntimePlatform.Android;
		Enter("OBJ_Player", "OBJ_TrickEnabler");
		Wheels(null);
		// Finger 1 (the default) goes from 400 to 500 and then 350, east then west, and the score
		// rises from 100 to 250.
		Touch(TouchPhase.Began, 400, 300);
		Touch(TouchPhase.Moved, 500, 300);
		Touch(TouchPhase.Moved, 350, 300);
		Touch(TouchPhase.Ended, 350, 300);
		Play.Frames(40);
		Assert.Equal(250, GameManager.Instance().GetScore());
		Assert.Equal("Can Can", Play.Text("OBJ_Player/OBJ_FlyText"));
	}

	static void Touch(TouchPhase phase, float x, float y, int finger = 1)
	{
		// Sets a single touch for one frame; finger is 1 unless given.
		Input.SetTouches(new UnityEngine.Touch(finger, new Vector2(x, y), phase));
		Play.Frames(1);
	}

	[Fact]
	public void ALockedTrickGivesNothing()
	{
		// Straight into the level: the menu has not unlocked the first tricks.
		Play.Start("LVL_1-1");
		SkipToPlacement();
		Play.Tap("OBJ_StartButton", 2);
		Wheels("OBJ_Ground");
		// The same swipe that gives Hand Stand through the menu pays 0 here and leaves the fly
		// text empty.
		Swipe(600, 250, 600, 400, 600, 250);
		Play.Frames(40);
		Assert.Equal(0, GameManager.Instance().GetScore());
		Assert.Equal(string.Empty, Play.Text("OBJ_Player/OBJ_FlyText"));
	}

	[Fact]
	public void CrashWallLaunchesCrashBodyFaceGrindSplashesAndStopEndsAsFail()
	{
		ToTrack();
		// Hitting the crash wall at -60 throws the rider off: the state becomes FLYING, the
		// explosion plays, the crash body is launched towards -x and the camera follows it.
		Hit("OBJ_Player", "OBJ_CrashWall", -60f, 0f);
		Assert.Equal(PlayerController.ePlayerState.FLYING, Rider.GetState());
		GameObject crash = Play.Find("SS_HillBillCrash");
		Assert.True(Play.Find("PTL_CrashExplosion").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(crash.GetComponent<Rigidbody>().velocity.x < 0f, "crash body launched");
		Assert.Same(crash, Camera.main.GetComponent<CameraController>().mTarget);

		// Into the water and over its edge, the crash body grinds and splashes, but the run has
		// not failed yet.
		Enter("SS_HillBillCrash", "OBJ_Water");
		Hit("SS_HillBillCrash", "OBJ_WaterEdge", -40f, -20f);
		Assert.Equal(PlayerController.ePlayerState.GRINDING, Rider.GetState());
		Assert.True(Play.Find("PTL_WaterSplash").GetComponent<ParticleSystem>().isPlaying);
		Assert.False(Play.Shown("OBJ_CrashedFAIL"));

		// Stopping the crash body ends the run within 5 frames as a fail: STOPPED, the fail panel
		// shown, no next level and BeatLastLevel false.
		crash.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Play.Frames(5);
		Assert.Equal(PlayerController.ePlayerState.STOPPED, Rider.GetState());
		Assert.True(Play.Shown("OBJ_CrashedFAIL"));
		Assert.False(Play.Find("OBJ_LevelCompleter/OBJ_NextLevel").activeSelf);
		Assert.False(FrontEnd.BeatLastLevel);
	}

	[Fact]
	public void GroundBeforeLandingIsArmedCrashesAndFallToDeathEndsAsFall()
	{
		ToTrack();
		Enter("OBJ_Player", "OBJ_TrickEnabler");
		Wheels(null);
		// Once the trick enabler has armed the landing, hitting plain ground at -30 down crashes
		// the rider.
		Hit("OBJ_Player", "OBJ_Ground", 0f, -30f);
		Assert.Equal(PlayerController.ePlayerState.FLYING, Rider.GetState());

		// ToTrack starts over through the menu, so the second case begins from a fresh level.
		ToTrack();
		Enter("OBJ_Player", "OBJ_TrickEnabler");
		// The fall-to-death trigger ends the run as a fail, with the end buttons shown.
		Enter("OBJ_Player", "OBJ_FallToDeath");
		Assert.True(Play.Shown("OBJ_CrashedFAIL"));
		Assert.True(Play.Shown("OBJ_EndButtons"));
	}

	[Fact]
	public void ScoreTextFollowsEveryPoint()
	{
		Play.Start("LVL_1-1");
		Assert.Equal("0", Play.Text("TXT_Score"));
		// AddScore and SetScore both update the text at once, with no frame step between.
		GameManager.Instance().AddScore(10);
		Assert.Equal("10", Play.Text("TXT_Score"));
		GameManager.Instance().SetScore(3);
		Assert.Equal("3", Play.Text("TXT_Score"));
	}

	[Fact]
	public void WinAtExactlyTheFirstThresholdGivesOneStarMoneyAndSavesBest()
	{
		ToTrack();
		Wheels("OBJ_Ground");
		Swipe(600, 250, 600, 400, 600, 250);
		Play.Frames(40);
		JumpAndLand();

		// Hand Stand 100 + Can Can 150 + landing 250 = 500, the first threshold of 1-1.
		Assert.Equal(500, GameManager.Instance().GetScore());
		Assert.True(Play.Shown("OBJ_StarFill1"));
		Assert.False(Play.Find("OBJ_StarFill2").activeSelf);
		Assert.Equal("500", Play.Text("OBJ_ScoreValue"));
		// One star pays 25 bucks. The save keeps 500 as best and 1 as completion, and world 1's
		// leaderboard gets 500.
		Assert.Equal(25, SaveData.Instance().SpangledBucks);
		Assert.Equal("25", Play.Text("OBJ_GainedMoney"));
		Assert.Equal(500, SaveData.Instance().GetScore(1, 1));
		Assert.Equal(1, SaveData.Instance().HasCompletedLevel(1, 1));
		Assert.Equal(500, PlayGameServices.SubmittedScores["LEADERBOARD_ID_WORLD_1"]);
		Assert.True(Play.Find("OBJ_LevelCompleter/OBJ_NextLevel").activeSelf);
		Assert.False(Play.Shown("OBJ_CrashedFAIL"));

		// The next-level button loads 1-2, and GameManager reports 2 as the current level.
		Play.Tap("OBJ_LevelCompleter/OBJ_NextLevel", 60);
		Assert.Equal("LVL_1-2", Application.loadedLevelName);
		Assert.Equal(2, GameManager.Instance().GetCurrentLevel());
	}

	// A level loaded as the menu does, for the rules of its end.
	static LevelCompleter LoadLevel(int world, int level, int frames = 40)
	{
		// World and level are stored before the load, as the menu leaves them, and the scene name
		// is built from them, e.g. 2 and 10 give LVL_2-10.
		SaveData.Instance().CurrentWorld = world;
		SaveData.Instance().CurrentLevel = level;
		Application.LoadLevel("LVL_" + world + "-" + level);
		Play.Frames(frames);
		return Play.Find("OBJ_LevelCompleter").GetComponent<LevelCompleter>();
	}

	static void Win(int score)
	{
		// Sets the score and calls ActivateWin directly with the rider model's animation, so the
		// rules of the end run without a ride. The 5 frames let the end panel appear.
		GameManager.Instance().SetScore(score);
		Play.Find("OBJ_LevelCompleter").GetComponent<LevelCompleter>().ActivateWin(Play.Find("FBX_Bill02").GetComponent<Animation>());
		Play.Frames(5);
	}

	[Fact]
	public void StarsCountEachThresholdReachedAndBestIsSavedOnlyWhenBetter()
	{
		Play.Start("FrontEnd");
		LoadLevel(1, 1);
		// The thresholds of 1-1 are 500, 1000 and 1500, each one reached adding a star: 499 gives
		// 0, 1000 gives 2 and 9999 stays at 3.
		int[] scores = { 499, 500, 999, 1000, 1500, 9999 };
		int[] stars = { 0, 1, 1, 2, 3, 3 };
		for (int i = 0; i < scores.Length; ++i)
		{
			GameManager.Instance().SetScore(scores[i]);
			Assert.Equal(stars[i], GameManager.Instance().GetStars());
		}

		// Against a saved best of 1200 with 2 stars, a win of 1100 keeps both, and its 2 stars pay
		// 50 bucks.
		SaveData.Instance().SetScore(1, 1, 1200);
		SaveData.Instance().SetLevelCompletion(1, 1, 2);
		Win(1100);
		Assert.Equal(1200, SaveData.Instance().GetScore(1, 1));
		Assert.Equal(2, SaveData.Instance().HasCompletedLevel(1, 1));
		Assert.Equal(50, SaveData.Instance().SpangledBucks);

		LoadLevel(1, 1);
		// 1600 beats the best and raises completion to 3.
		Win(1600);
		Assert.Equal(1600, SaveData.Instance().GetScore(1, 1));
		Assert.Equal(3, SaveData.Instance().HasCompletedLevel(1, 1));

		// Below the first threshold the landing is a fail.
		LoadLevel(1, 1);
		Win(100);
		Assert.True(Play.Shown("OBJ_CrashedFAIL"));
		Assert.Equal(1600, SaveData.Instance().GetScore(1, 1));
	}

	[Fact]
	public void AfterTwoTenWithoutTheFullGameThePurchaseAnswersUnpaid()
	{
		Play.Start("FrontEnd");
		LoadLevel(2, 10);
		// A win of 5000 on 2-10 with the game unbought shows no next level. The purchase button
		// shows instead, and the world 2 achievement unlocks.
		Win(5000);
		Assert.False(Play.Find("OBJ_LevelCompleter/OBJ_NextLevel").activeSelf);
		Assert.True(Play.Find("OBJ_PurchaseGame").activeSelf);
		Assert.Contains("ACHIEVEMENT_ID_WORLD_2", PlayGameServices.UnlockedAchievements);

		Play.Tap("OBJ_PurchaseGame", 5);
		Assert.True(Play.Shown("OBJ_RetrievalPanel"));
		Assert.Equal("You must buy Hill Bill to continue. Purchase Hill Bill?", Play.Text("OBJ_RetrievalPanel/TXT_Description"));
		// Buying with no store success fails, the save stays unbought and the level stays loaded.
		Play.Tap("OBJ_BuyFull", 5);
		Assert.StartsWith("Purchase failed", Play.Text("OBJ_RetrievalPanel/TXT_Description"));
		Assert.False(SaveData.Instance().HasBoughtGame());
		Assert.Equal("LVL_2-10", Application.loadedLevelName);
	}

	[Fact]
	public void PauseFreezesRiderParticlesSoundsAndBoxResumeRestoresThem()
	{
		ToTrack();
		Play.Tap("OBJ_RRevMeter/OBJ_GoButton", 1);
		Wheels("OBJ_Ground");
		Mouse(600, 300, true, 20);
		// The speed is taken before pausing so it can be compared after the resume.
		Vector3 v = Body.velocity;
		Play.Tap("OBJ_PauseButton", 5);
		Vector3 at = Rider.transform.position;
		Play.Frames(20);

		// 20 paused frames leave the rider where it stopped. Its body is kinematic, particles and
		// the crowd loop are paused, the box is frozen and the seagull's Fly animation runs at
		// speed 0.
		Assert.Equal(at, Rider.transform.position);
		Assert.True(Body.isKinematic);
		Assert.True(Play.Find("PTL_BikeDirtRoosterTail").GetComponent<ParticleSystem>().isPaused);
		// The crowd source is private to LoopingSound, so it is read through Build.Get.
		AudioSource crowd = (AudioSource)Build.Get(Play.Find("OBJ_CrowdSound").GetComponent<LoopingSound>(), "m_AudioSource");
		Assert.False(crowd.isPlaying);
		Assert.True(Play.Find("OBJ_Box").GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(0f, Play.Find("OBJ_Seagull(Clone)").GetComponent<Animation>()["Fly"].speed);
		Assert.True(Play.Shown("OBJ_MenuExit"));

		Play.Tap("OBJ_Resume", 1);
		Assert.False(Body.isKinematic);
		Assert.True(Play.Find("PTL_BikeDirtRoosterTail").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(crowd.isPlaying);
		Mouse(600, 300, false);
		// Speeds are negative towards screen right, so x no greater than v.x + 0.01 means the
		// rider is at least as fast as before the pause.
		Assert.True(Body.velocity.x <= v.x + 0.01f, "rider moves on at its speed");
		Assert.Equal(1f, Play.Find("OBJ_Seagull(Clone)").GetComponent<Animation>()["Fly"].speed);
	}

	[Fact]
	public void PauseMenuBrowsesTricksMutesReloadsAndLeaves()
	{
		ToTrack();
		Play.Tap("OBJ_PauseButton", 5);
		Assert.Equal("HAND STAND", Play.Text("TXT_TrickTitle"));
		Assert.Equal("(GROUND)", Play.Text("TXT_TrickType"));
		// Two taps to the right move from Hand Stand, a ground trick, to an air trick.
		Play.Tap("RightTrick", 1);
		Play.Tap("RightTrick", 1);
		Assert.Equal("(AIR)", Play.Text("TXT_TrickType"));
		Play.Tap("MusicButton", 1);
		Assert.True(SFXManager.Instance().IsMutedMUS());
		Assert.True(Play.Find("MusicButton/OBJ_X").activeSelf);
		Play.Tap("SFXButton", 1);
		Assert.True(SFXManager.Instance().IsMutedSFX());

		// Reload restarts 1-1 without its cutscene, and a pause after that still pauses the
		// sounds.
		Play.Tap("OBJ_Reload", 60);
		Assert.Equal("LVL_1-1", Application.loadedLevelName);
		Assert.Null(GameObject.Find("OBJ_Cutscene1-1(Clone)"));
		Play.Tap("OBJ_PauseButton", 5);
		Assert.True(SFXManager.Instance().IsPausedSFX(), "the pause after a reload pauses the sounds");
		Play.Tap("OBJ_MenuExit/OBJ_ToShop", 60);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.True(Play.Shown("OBJ_StorePanel"));
	}

	[Fact]
	public void NextLevelAfterTenGoesToTheNextWorldAndCreditsAfterTheLast()
	{
		Play.Start("FrontEnd");
		LoadLevel(1, 10);
		Win(5000);
		// After a win on a level 10, next level moves on to level 1 of the next world and stores
		// that world. After 6-10 it loads Credits.
		Play.Tap("OBJ_LevelCompleter/OBJ_NextLevel", 60);
		Assert.Equal("LVL_2-1", Application.loadedLevelName);
		Assert.Equal(2, SaveData.Instance().CurrentWorld);

		LoadLevel(6, 10);
		Win(5000);
		Play.Tap("OBJ_LevelCompleter/OBJ_NextLevel", 60);
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	[Fact]
	public void HardHitBreaksTheBoxSoftHitDoesNot()
	{
		ToTrack();
		GameObject box = Play.Find("OBJ_Box");
		int sounds = SoundsPlaying();
		// The break speed lies between 50 and 51: at 50 the box stays. At 51 it hides, pays 10,
		// plays a break effect from the recycler and adds one sound.
		Hit("OBJ_Box", "OBJ_BikeCollision", -50f, 0f);
		Assert.True(box.activeSelf);
		Assert.Equal(0, GameManager.Instance().GetScore());

		Hit("OBJ_Box", "OBJ_BikeCollision", -51f, 0f);
		Assert.False(box.activeSelf);
		Assert.Equal(10, GameManager.Instance().GetScore());
		Assert.True(Play.Find("_OBJ_BoxParticleRecycler/PTL_BoxBreak(Clone)").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(sounds + 1, SoundsPlaying());
	}

	[Fact]
	public void SeagullsPreWarmSpawnFlyAndPayWhenHit()
	{
		ToTrack();
		GameObject spawner = Play.Find("OBJ_SeagullSpawner");
		SeagulObstacle[] gulls = spawner.GetComponentsInChildren<SeagulObstacle>();
		// At least three gulls are there before any spawn timer has run, and the first moves to
		// lower x within 3 frames.
		Assert.True(gulls.Length >= 3);
		GameObject gull = gulls[0].gameObject;
		Vector3 at = gull.transform.position;
		Play.Frames(3);
		Assert.True(gull.transform.position.x < at.x, "flies");
		Play.Frames(90);
		Assert.True(spawner.GetComponentsInChildren<SeagulObstacle>().Length > gulls.Length, "keeps spawning");

		// A gull touching the bike's collider pays 10 and plays a hit effect, and 20 frames later
		// the gull is hidden.
		Engine.Trigger(gull, Play.Find("OBJ_BikeCollision"));
		Play.Frames(1);
		Assert.Equal(10, GameManager.Instance().GetScore());
		Assert.True(Play.Find("PTL_SeagullHit(Clone)").GetComponent<ParticleSystem>().isPlaying);
		Play.Frames(20);
		Assert.False(gull.activeSelf);
	}

	[Fact]
	public void GatorBitesAfterItsDelayAndAgainEachLoop()
	{
		Play.Start("FrontEnd");
		// Only one frame runs after the load, so the timing counts from the level's start. The
		// gator is still idle 21 frames in and biting by 51, and it plays sound again 30 frames
		// later.
		LoadLevel(1, 2, 1);
		Animation gator = Play.Find("OBJ_Gator").GetComponent<Animation>();
		Play.Frames(20);
		Assert.False(gator.isPlaying);
		int sounds = SoundsPlaying();
		Play.Frames(30);
		Assert.True(gator.IsPlaying("Bite"));
		Assert.True(SoundsPlaying() > sounds);
		Play.Frames(30);
		Assert.True(SoundsPlaying() > sounds);
	}

	[Fact]
	public void SceneryEffectsLoopBlinkAndTakeTheirCameras()
	{
		Play.Start("FrontEnd");
		LoadLevel(1, 2, 1);
		AnimationState wave = Play.Find("OBJ_Crowd").GetComponent<Animation>()["Wave"];
		// The crowd's Wave animation waits at speed 0 and runs at speed 1 after 60 frames.
		Assert.Equal(0f, wave.speed);
		Play.Frames(60);
		Assert.Equal(1f, wave.speed);
		Assert.Same(Play.Find("CAM_Background").GetComponent<Camera>(), Play.Find("OBJ_BackgroundSprite").GetComponent<PackedSprite>().renderCamera);
		Assert.Same(Play.Find("CAM_Foreground").GetComponent<Camera>(), Play.Find("OBJ_ForegroundSprite").GetComponent<PackedSprite>().renderCamera);

		Mesh sign = Play.Find("OBJ_BlinkingSign").GetComponent<MeshFilter>().sharedMesh;
		bool blinked = false;
		// Polls for up to 150 frames until the sign's first UV becomes (0, 0.5), then stops.
		for (int i = 0; i < 150 && !blinked; ++i)
		{
			Play.Frames(1);
			blinked = sign.uv[0] == new Vector2(0f, 0.5f);
		}
		Assert.True(blinked);

		AudioSource crowd = (AudioSource)Build.Get(Play.Find("OBJ_CrowdSound").GetComponent<LoopingSound>(), "m_AudioSource");
		Assert.True(crowd.isPlaying && crowd.loop);
		// Deactivating the crowd object stops its looping source.
		Play.Find("OBJ_CrowdSound").SetActive(false);
		Assert.False(crowd.isPlaying);
	}

	[Fact]
	public void SoundPoolMusicDialogPauseAndSceneLoad()
	{
		Play.Start("FrontEnd");
		LoadLevel(1, 2);
		SFXManager sfx = SFXManager.Instance();
		AudioSource music = Play.Find("_MusicObject").GetComponent<AudioSource>();
		Assert.True(music.isPlaying && music.loop);

		int n = Play.Find("_AudioObjects").transform.childCount;
		int free = n - SoundsPlaying();
		// Fills every free source in the pool; once none is free, the next request gives null.
		for (int i = 0; i < free; ++i)
		{
			Assert.NotNull(sfx.PlaySFX("CrowdAmbience", Vector3.zero, 0f, true));
		}
		Assert.Null(sfx.PlaySFX("CrowdAmbience", Vector3.zero, 0f, true));

		// Dialog uses one source: a second line returns the same source, which is playing.
		AudioSource first = sfx.PlayDialog("IdleBill");
		Assert.Same(first, sfx.PlayDialog("PreRamp"));
		Assert.True(first.isPlaying);

		// The first PauseSFX pauses the sounds and the crowd loop, and the second resumes them, so
		// all n pool sources play again.
		sfx.PauseSFX();
		AudioSource crowd = (AudioSource)Build.Get(Play.Find("OBJ_CrowdSound").GetComponent<LoopingSound>(), "m_AudioSource");
		Assert.False(crowd.isPlaying);
		sfx.PauseSFX();
		Assert.Equal(n, SoundsPlaying());

		// Loading the menu stops pool sounds, the dialog among them.
		Application.LoadLevel("FrontEnd");
		Play.Frames(2);
		Assert.True(SoundsPlaying() < n);
		Assert.False(first.isPlaying);

		// Master volumes: a master of 0 silences later sounds too; the music keeps its own bias (0.5).
		sfx.SetSFXMasterVolumeGlobal(0f);
		// A master volume of 0 gives a sound played afterwards a volume of 0.
		Assert.Equal(0f, sfx.PlaySFX("ButtonClick", Vector3.zero, 0f).volume);
		sfx.SetSFXMasterVolumeGlobal(0.5f);
		Assert.False(float.IsNaN(first.volume));
		sfx.SetMUSMaster(1f);
		// With the music master at 1, the music volume reads 0.5, to 3 decimal places.
		Assert.Equal(0.5f, music.volume, 3);
	}
}
