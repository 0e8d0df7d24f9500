// Console host playing the engine's part: builds a level scene (LVL_<world>-<level>) with what the level scripts look up.
using UnityEngine;

public static class LevelScene
{
	public static void Build(string sceneName)
	{
		string[] wl = sceneName.Substring(4).Split('-');
		int world = int.Parse(wl[0]);
		int level = int.Parse(wl[1]);

		Obj("MAN_GameManager", null).AddComponent<GameManager>();
		InputStateManager_Revised tracker = Obj("MAN_TrickTracker", null).AddComponent<InputStateManager_Revised>();
		tracker.m_XMLPathGround = "_XML/TricksGround";
		tracker.m_XMLPathAir = "_XML/TricksAir";

		GUIControl gui = Obj("OBJ_GUI_Control", null).AddComponent<GUIControl>();
		BuildRider();
		CameraController cam = BuildCamera();
		cam.mTutorials = BuildGui(gui, world == 1 && level == 1);
		BuildLevelCompleter(gui);
		BuildTrack(world == 1 && level == 1);
		BuildObstacles();
		BuildScenery();
	}

	static void BuildRider()
	{
		GameObject player = Obj("OBJ_Player", null, null, "Player");
		// The rider starts at x 0 and rides towards -x, which is screen right for the camera looking down -z.
		player.transform.position = new Vector3(0f, 5f, 0f);
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.mass = 10f;
		body.useGravity = false;
		Box(player, new Vector3(8f, 6f, 4f));
		PlayerController pc = player.AddComponent<PlayerController>();
		pc.mMaxVelocity = 120f;
		pc.mRampParticles = new ParticleSystem[] { Particle("PTL_RampDust01", player, 1f), Particle("PTL_RampDust02", player, 1f) };

		GameObject model = Obj("FBX_Bill02", player);
		Animation anim = model.AddComponent<Animation>();
		anim.AddClip("Driving", 1f, true);
		anim.AddClip("Cheer", 2f, true);
		anim.AddClip("Fail", 2f, true);
		foreach (string file in new string[] { "_XML/TricksGround", "_XML/TricksAir" })
		{
			foreach (TrickData td in Prefabs.Tricks(file).TrickList)
			{
				anim.AddClip(td.Name, td.Duration);
			}
		}
		anim.Play("Driving");
		Particle("PTL_BikeDirtRoosterTail", model, 1f).loop = true;
		Particle("PTL_BikeDustRoosterTail", model, 1f).loop = true;
		Particle("PTL_CrashExplosion", model, 1.5f);
		Particle("PTL_TrickComplete", model, 1f);
		GameObject face = Obj("OBJ_BillFace", model);
		face.AddComponent<MeshFilter>().sharedMesh = Quad();
		SwapUVBasedOnAnim swap = face.AddComponent<SwapUVBasedOnAnim>();
		swap.animBase = anim;
		swap.animName = new string[] { "Cheer", "Fail" };
		swap.animFrameStart = new float[] { 0.2f, 0.2f };
		swap.animFrameEnd = new float[] { 1.5f, 1.5f };
		swap.offset = new Vector2(0.5f, 0f);

		GameObject ik = Obj("IK_Master_BikeBode_CTRL", model);
		GameObject bikeCtrl = Obj("Bike_CTRL", Obj("IK_Spine", Obj("IK_Root", ik)));
		GameObject bodyCtrl = Obj("BikeBody_CTRL", bikeCtrl);
		Obj("OBJ_RearWheelPhysics", bodyCtrl).AddComponent<WheelCollider>().transform.localPosition = new Vector3(3f, -2f, 0f);
		Obj("OBJ_FrontWheelPhysics", bodyCtrl).AddComponent<WheelCollider>().transform.localPosition = new Vector3(-3f, -2f, 0f);
		Box(Obj("OBJ_BikeCollision", bodyCtrl, null, "Player"), new Vector3(8f, 6f, 4f));
		GameObject wheels = Obj("Wheels", bikeCtrl);
		Obj("BikeWheel1", wheels).transform.localPosition = new Vector3(3f, -2f, 0f);
		Obj("BikeWheel2", wheels).transform.localPosition = new Vector3(-3f, -2f, 0f);

		GameObject crash = Obj("SS_HillBillCrash", player, null, "FaceGrind");
		Box(crash, new Vector3(4f, 4f, 4f));
		crash.AddComponent<CrashTrigger>();
		GameObject crashBill = Obj("OBJ_CrashBill", crash);
		Animation crashAnim = crashBill.AddComponent<Animation>();
		crashAnim.AddClip("Crash Roll", 1f, true);
		crashAnim.AddClip("Crash Drag", 1f, true);
		crashAnim.AddClip("Crash Stop", 0.5f);
		crashAnim.AddClip("Crash Stuck", 1f, true);
		Particle("PTL_WaterSplash", crashBill, 1f).loop = true;
		Particle("PTL_FaceGrindMud", crashBill, 1f).loop = true;

		GameObject star = Obj("OBJ_StarOutline", player);
		star.transform.localPosition = new Vector3(0f, 10f, 0f);
		star.transform.localScale = Vector3.zero;
		Obj("OBJ_TrickFill", star).transform.localScale = Vector3.zero;

		GameObject fly = Obj("OBJ_FlyText", player);
		fly.AddComponent<Renderer>();
		UIPanel flyPanel = fly.AddComponent<UIPanel>();
		EZTransition up = flyPanel.transitions.list[0];
		up.animationTypes = new EZAnimation.ANIM_TYPE[] { EZAnimation.ANIM_TYPE.FadeMaterial, EZAnimation.ANIM_TYPE.Translate };
		up.animParams = new AnimParams[]
		{
			new AnimParams { mode = EZAnimation.ANIM_MODE.FromTo, duration = 1f, color = Color.white, color2 = new Color(1f, 1f, 1f, 0f) },
			new AnimParams { mode = EZAnimation.ANIM_MODE.FromTo, duration = 1f, vec = new Vector3(0f, 12f, 0f), vec2 = new Vector3(0f, 20f, 0f) }
		};
		fly.AddComponent<SpriteText>();
		fly.AddComponent<FlyText>();
	}

	static CameraController BuildCamera()
	{
		GameObject main = Obj("Main Camera", null, "MainCamera");
		main.transform.position = new Vector3(80f, 20f, 15f);
		main.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Camera camera = main.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 45f;
		CameraController cc = main.AddComponent<CameraController>();
		cc.mCameraOffset = new Vector2(-20f, 10f);
		foreach (string name in new string[] { "CAM_Background", "CAM_Foreground" })
		{
			GameObject sub = Obj(name, main);
			sub.AddComponent<Camera>();
			GameObject plane = Obj(name == "CAM_Background" ? "OBJ_BackgroundPlane" : "OBJ_ForegroundPlane", sub);
			plane.transform.localPosition = new Vector3(0f, 0f, name == "CAM_Background" ? 900f : 1f);
			plane.transform.localScale = new Vector3(16f, 9f, 1f);
			plane.AddComponent<Renderer>();
		}
		return cc;
	}

	// The GUI camera's hierarchy as GUIControl, GameManager and the tutorials look it up; returns the tutorials.
	static TutorialObject[] BuildGui(GUIControl gui, bool tutorials)
	{
		GameObject cam = Obj("CAM_GUI", null);
		cam.transform.position = new Vector3(0f, 0f, -1000f);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 320f;

		UIPanel altitude = Panel("OBJ_Altitude", cam, true);
		altitude.transitions.list[0].animationTypes = new EZAnimation.ANIM_TYPE[] { EZAnimation.ANIM_TYPE.Translate };
		altitude.transitions.list[0].animParams = new AnimParams[] { new AnimParams { mode = EZAnimation.ANIM_MODE.FromTo, duration = 0.3f, vec = new Vector3(520f, 0f, 0f), vec2 = new Vector3(440f, 0f, 0f) } };
		altitude.transitions.list[2].animationTypes = new EZAnimation.ANIM_TYPE[] { EZAnimation.ANIM_TYPE.Translate };
		altitude.transitions.list[2].animParams = new AnimParams[] { new AnimParams { mode = EZAnimation.ANIM_MODE.FromTo, duration = 0.3f, vec = new Vector3(440f, 0f, 0f), vec2 = new Vector3(520f, 0f, 0f) } };
		Obj("AltitudeSlider", altitude.gameObject).AddComponent<UISlider>();

		foreach (string side in new string[] { "OBJ_RRevMeter", "OBJ_LRevMeter" })
		{
			UIPanel rev = Panel(side, cam, false);
			Obj("RevArrow", Obj("RevBG", rev.gameObject)).transform.localEulerAngles = new Vector3(0f, 0f, 242f);
			Button("OBJ_GoButton", rev.gameObject, gui, "GoButton");
		}
		Obj("GestureArrow", Panel("OBJ_GesturePanel", cam, false).gameObject);
		Button("OBJ_StartButton", Panel("OBJ_ConfirmPlacement", cam, false).gameObject, gui, "StartTrackMode");
		Button("OBJ_SkipButton", Panel("OBJ_SkipPan", cam, false).gameObject, gui, "SkipPan");
		Particle("PTL_TrackFail", cam, 2f);
		Particle("PTL_TrackWin", cam, 2f);
		Button("OBJ_PauseButton", cam, gui, "PauseMenuIn");

		// Every child of the pause menu is a panel (PauseMenuIn brings each one in).
		GameObject menu = Obj("OBJ_PauseMenu", cam);
		GameObject sfx = Panel("SFXButton", menu, false).gameObject;
		Obj("OBJ_X", sfx);
		Bind(sfx.AddComponent<UIButton>(), gui, "MuteSound");
		GameObject music = Panel("MusicButton", menu, false).gameObject;
		Obj("OBJ_X", music);
		Bind(music.AddComponent<UIButton>(), gui, "MuteMusic");
		GameObject tricks = Panel("TrickListParent", menu, false).gameObject;
		Obj("TrickScrollList", tricks).AddComponent<UIScrollList>();
		Obj("TXT_TrickTitle", tricks).AddComponent<SpriteText>();
		Obj("TXT_TrickType", tricks).AddComponent<SpriteText>();
		Button("LeftTrick", tricks, gui, "PrevTrick");
		Button("RightTrick", tricks, gui, "NextTrick");
		GameObject exit = Panel("OBJ_MenuExit", menu, false).gameObject;
		Button("OBJ_Resume", exit, gui, "PauseMenuOut");
		Button("OBJ_Reload", exit, gui, "ReloadLevel");
		Button("OBJ_ToMenu", exit, gui, "BackToFrontEnd");
		Button("OBJ_ToShop", exit, gui, "BackToShop");
		Panel("OBJ_PauseMenuVignette", cam, false);

		GameObject score = Obj("OBJ_ScoreArea", cam);
		Obj("TXT_HighScore", score).AddComponent<SpriteText>();
		GameObject scoreText = Obj("TXT_Score", score);
		scoreText.AddComponent<SpriteText>();
		scoreText.AddComponent<ScoreTracker>();
		Obj("TXT_LevelTitle", cam).AddComponent<SpriteText>();

		if (!tutorials)
		{
			return new TutorialObject[0];
		}
		UIPanel background = Panel("OBJ_TutorialBG", cam, false);
		string[] names = { "OBJ_TutorialPlace", "OBJ_TutorialGo", "OBJ_TutorialTricks" };
		TutorialObject[] list = new TutorialObject[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			GameObject go = Obj(names[i], cam);
			TutorialObject t = go.AddComponent<TutorialObject>();
			t.m_ShownAnim = go.AddComponent<Animation>();
			t.m_ShownAnim.AddClip("Shown", 1f);
			GameObject finger = Obj("OBJ_Finger", go);
			t.m_FingerAnim = finger.AddComponent<Animation>();
			t.m_FingerAnim.AddClip("Swipe", 1.5f);
			t.m_Panel = Panel("OBJ_TutorialPanel", go, false);
			Obj("TXT_Tutorial", t.m_Panel.gameObject).AddComponent<SpriteText>().Text = names[i].Substring(12).ToUpper();
			Button("OBJ_NextButton", t.m_Panel.gameObject, t, "NextTutorial");
			t.m_BackgroundPanel = background;
			list[i] = t;
		}
		return list;
	}

	static void BuildLevelCompleter(GUIControl gui)
	{
		GameObject root = Obj("OBJ_LevelCompleter", null);
		LevelCompleter completer = root.AddComponent<LevelCompleter>();
		GameObject stars = Panel("OBJ_StarPanel", root, false).gameObject;
		for (int i = 1; i <= 3; ++i)
		{
			Particle("PTL_Star", Panel("OBJ_StarFill" + i, stars, true).gameObject, 1f);
		}
		Obj("OBJ_ScoreValue", Panel("OBJ_ScorePanelWIN", root, false).gameObject).AddComponent<SpriteText>();
		GameObject money = Obj("OBJ_GainedMoney", Panel("OBJ_MoneyPanelWIN", root, false).gameObject);
		money.AddComponent<SpriteText>();
		money.AddComponent<UIPanel>();
		Button("OBJ_NextLevel", root, gui, "NextLevel");
		Button("OBJ_PurchaseGame", root, completer, "BringInSync");
		Obj("TXT_Fail", Panel("OBJ_CrashedFAIL", root, false).gameObject).AddComponent<SpriteText>().Text = "CRASHED";
		GameObject end = Panel("OBJ_EndButtons", root, false).gameObject;
		Button("OBJ_Retry", end, gui, "ReloadLevel");
		Button("OBJ_ToMenu", end, gui, "BackToFrontEnd");
		Button("OBJ_ToShop", end, gui, "BackToShop");
		Particle("PTL_ConfettiWIN", root, 2f);
		Particle("PTL_SmokeFAIL", root, 2f);

		// Found by name on 2-10 (the purchase gate), so it stays active; it shows when brought in.
		GameObject retrieval = Panel("OBJ_RetrievalPanel", null, true).gameObject;
		Obj("TXT_Description", retrieval).AddComponent<SpriteText>().Text = "PLEASE WAIT WHILE WE CHECK FOR YOUR PURCHASE INFORMATION";
		Button("OBJ_BuyFull", retrieval, completer, "AttemptGameBuy").gameObject.SetActive(false);
		Button("OBJ_Close", retrieval, completer, "CloseRetrieval");
	}

	static void BuildTrack(bool tutorial)
	{
		Solid("OBJ_Ground", "Ground", null, new Vector3(-150f, -5f, 0f), new Vector3(600f, 10f, 20f));
		Solid("OBJ_RampUp", "Ramp", "Ramp", new Vector3(-100f, 5f, 0f), new Vector3(30f, 10f, 20f));
		Solid("OBJ_RampDown", "Ramp", "Ramp", new Vector3(-250f, 5f, 0f), new Vector3(30f, 10f, 20f));
		Solid("OBJ_TrickEnabler", "TrickEnabler", null, new Vector3(-115f, 20f, 0f), new Vector3(2f, 20f, 20f));
		Solid("OBJ_RampTrigger", "RampTrigger", null, new Vector3(-90f, 12f, 0f), new Vector3(2f, 10f, 20f))
			.AddComponent<RampTrigger>().mMaxRampVelocity = new Vector3(-80f, 60f, 0f);
		Solid("OBJ_CrashWall", "Crash", null, new Vector3(-400f, 30f, 0f), new Vector3(10f, 60f, 20f));
		Solid("OBJ_Rock", "Obstacle", null, new Vector3(-320f, 2f, 0f), new Vector3(10f, 6f, 20f));
		Solid("OBJ_Water", "Water", "Splash", new Vector3(-180f, -20f, 0f), new Vector3(60f, 10f, 20f));
		Solid("OBJ_WaterEdge", "Obstacle", "Splash", new Vector3(-180f, -16f, 0f), new Vector3(60f, 2f, 20f));
		Solid("OBJ_FallToDeath", "FallToDeath", null, new Vector3(-150f, -80f, 0f), new Vector3(800f, 10f, 40f));
		// Dragging the rider raycasts onto this layer; the box stands in front of the track, facing the camera.
		Solid("OBJ_Placement", "Placement", null, new Vector3(-40f, 5f, 1f), new Vector3(160f, 60f, 1f));
		if (tutorial)
		{
			Solid("OBJ_TutorialTrigger", "Tutorial", null, new Vector3(-112f, 20f, 0f), new Vector3(2f, 20f, 20f))
				.AddComponent<TutorialTrigger>();
		}
	}

	static void BuildObstacles()
	{
		GameObject box = Solid("OBJ_Box", "Obstacle", null, new Vector3(-60f, 3f, 0f), new Vector3(4f, 4f, 4f));
		Rigidbody body = box.AddComponent<Rigidbody>();
		body.useGravity = false;
		BoxObstacle obstacle = box.AddComponent<BoxObstacle>();
		obstacle.m_ParticleFile = Prefabs.BoxParticle;

		GameObject spawner = Obj("OBJ_SeagullSpawner", null);
		spawner.transform.position = new Vector3(-150f, 60f, 0f);
		FlyingObstacleSpawner fos = spawner.AddComponent<FlyingObstacleSpawner>();
		fos.m_FlyingPrefab = Resources.Load(Prefabs.Seagull) as GameObject;
		fos.MAX_SPAWNS = 8;
		fos.m_PreWarmValue = 3;
		fos.m_MinY = 40f;
		fos.m_MaxY = 80f;
		fos.m_SpawnTimer = 2f;

		GameObject gator = Obj("OBJ_Gator", null);
		gator.transform.position = new Vector3(-185f, -15f, 0f);
		gator.AddComponent<Animation>().AddClip("Bite", 1f, true);
		gator.AddComponent<GatorSnap>().m_TimeDelay = 1.5f;
	}

	static void BuildScenery()
	{
		GameObject scenery = Obj("OBJ_Scenery", null);
		Obj("OBJ_BackgroundSprite", scenery).AddComponent<PackedSprite>().gameObject.AddComponent<BackgroundSetCamera>();
		Obj("OBJ_ForegroundSprite", scenery).AddComponent<PackedSprite>().gameObject.AddComponent<ForegroundSetCamera>();
		GameObject crowd = Obj("OBJ_Crowd", scenery);
		Animation wave = crowd.AddComponent<Animation>();
		wave.AddClip("Wave", 2f, true);
		wave.Play("Wave");
		crowd.AddComponent<LoopingOffset>();
		GameObject sign = Obj("OBJ_BlinkingSign", scenery);
		sign.AddComponent<MeshFilter>().sharedMesh = Quad();
		sign.AddComponent<UVBlinkOverTime>().offset = new Vector2(0f, 0.5f);
		LoopingSound loop = Obj("OBJ_CrowdSound", scenery).AddComponent<LoopingSound>();
		loop.m_CalloutID = "CrowdAmbience";
		loop.m_VolumeMultiplier = 0.3f;
		ManualSoundLoop yell = Obj("OBJ_YeehaaSound", scenery).AddComponent<ManualSoundLoop>();
		yell.m_CalloutID = "Yeehaa";
		yell.m_LoopTime = 10f;
	}

	// ---- small builders ----

	static GameObject Obj(string name, GameObject parent, string tag = null, string layer = null, bool active = true)
	{
		return global::Build.Obj(name, parent, tag, layer != null ? LayerMask.NameToLayer(layer) : parent != null ? parent.layer : 0, active);
	}

	static UIPanel Panel(string name, GameObject parent, bool active)
	{
		return Obj(name, parent, null, null, active).AddComponent<UIPanel>();
	}

	static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method)
	{
		return Bind(Obj(name, parent).AddComponent<UIButton>(), target, method);
	}

	static UIButton Bind(UIButton button, MonoBehaviour target, string method)
	{
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	static ParticleSystem Particle(string name, GameObject parent, float duration)
	{
		ParticleSystem ps = Obj(name, parent).AddComponent<ParticleSystem>();
		ps.duration = duration;
		return ps;
	}

	static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	static GameObject Solid(string name, string layer, string tag, Vector3 position, Vector3 size)
	{
		GameObject go = Obj(name, null, tag, layer);
		go.transform.position = position;
		Box(go, size);
		return go;
	}

	static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0.5f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f) };
		return mesh;
	}
}
