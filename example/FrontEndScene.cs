// Console host playing the engine's part: builds the FrontEnd scene (menu panels, lists, buttons the front end looks up).
using UnityEngine;

public static class FrontEndScene
{
	static readonly Vector3 OFF = new Vector3(0f, -100f, 0f);
	const int UI = 5;

	public static void Build()
	{
		GameObject root = global::Build.Obj("CAM_FrontEnd", (Transform)null, "MainCamera", UI);
		Camera cam = global::Build.Add<Camera>(root);
		cam.orthographic = true;
		cam.orthographicSize = 32f;
		FrontEnd fe = global::Build.Add<FrontEnd>(root);

		GameObject main = Panel("OBJ_MainPanel", root, Vector3.zero, 0.3f);
		Button("OBJ_Play", main, fe, "ToWorlds");
		Button("OBJ_Shop", main, fe, "ToStores");
		Button("OBJ_Options", main, fe, "ToOptions");
		Button("OBJ_ExtrasButton", main, fe, "Extras");
		Button("OBJ_Quit", main, fe, "Quit");
		GameObject logoHill = Panel("OBJ_LogoHill", main, new Vector3(0f, 20f, 0f), 1f, new Vector3(0f, 120f, 0f));
		Sprite("OBJ_Logo", logoHill);
		GameObject logoBill = Panel("OBJ_LogoBill", main, new Vector3(0f, 12f, 0f), 1f, new Vector3(0f, 112f, 0f));
		Sprite("OBJ_Logo", logoBill);
		GameObject bill = Panel("FBX_FrontEndBill", main, new Vector3(-20f, -5f, 0f), 0.8f, new Vector3(-120f, -5f, 0f));
		global::Build.Add<Animation>(bill).AddClip("Take 001", 2f);
		Model(bill, "MAT_Bike", "MAT_Costume");
		GameObject extras = Panel("OBJ_Extras", main, new Vector3(0f, -20f, 0f), 0.3f, new Vector3(0f, -60f, 0f));
		Button("OBJ_Gamecenter", extras, fe, "GameCenter");
		Button("OBJ_GameServices", extras, fe, "GameCenter");
		Button("OBJ_Facebook", extras, fe, "FacebookButton");
		Button("OBJ_Twitter", extras, fe, "TwitterButton");
		Button("OBJ_Credits", extras, fe, "ToCredits");
		Button("OBJ_Promo1", extras, fe, "Promo1");
		Button("OBJ_Promo2", extras, fe, "Promo2");
		Button("OBJ_Promo3", extras, fe, "Promo3");

		GameObject worlds = Panel("OBJ_WorldsPanel", root, Vector3.zero, 0.3f);
		UIScrollList list = global::Build.Add<UIScrollList>(global::Build.Obj("OBJ_WorldList", worlds, null, UI));
		for (int i = 1; i <= 5; ++i)
		{
			GameObject item = global::Build.Obj("OBJ_World" + i, worlds, null, UI);
			global::Build.Add<UIListItemContainer>(item);
			Sprite("OBJ_WorldImage", item);
			global::Build.Add<BoxCollider>(Obj("OBJ_ButtonReciever", item)).gameObject.AddComponent<UIButton>();
			Text("OBJ_WorldStars", item, "00");
			global::Build.Add<BoxCollider>(Sprite("OBJ_Lock", item));
			list.AddItem(item);
		}
		Button("OBJ_Premium", worlds, fe, "BringInSync");
		Button("OBJ_Back", worlds, fe, "ReturnToMain");

		GameObject levels = Panel("OBJ_LevelsPanel", root, Vector3.zero, 0.3f);
		Text("OBJ_LevelTitle", levels, string.Empty);
		GameObject parent = Obj("OBJ_LevelsParent", levels);
		for (int i = 1; i <= 10; ++i)
		{
			GameObject b = Obj("OBJ_LevelButton" + i, parent);
			global::Build.Add<BoxCollider>(b);
			global::Build.Add<UIButton>(b);
			Sprite("OBJ_Background", b);
			Text("OBJ_LevelText", b, i.ToString());
			Sprite("OBJ_Lock", b);
			for (int k = 1; k <= 3; ++k)
			{
				Sprite("OBJ_Star" + k, b);
			}
			global::Build.Add<BoxCollider>(Obj("OBJ_Blocker", b));
		}
		Button("OBJ_Back", levels, fe, "BackToWorlds");
		Button("OBJ_Shop", levels, fe, "BackToStores");

		GameObject store = Panel("OBJ_StorePanel", root, Vector3.zero, 0.3f);
		Text("OBJ_Title", store, string.Empty);
		Button("OBJ_Buy", store, fe, "PurchaseCurrent");
		Button("OBJ_Equip", store, fe, "EquipCurrent");
		Button("OBJ_BackToMain", store, fe, "ReturnToMain");
		Model(Obj("FBX_Showcase", store), "MAT_ShowcaseBike", "MAT_ShowcaseCostume");
		GameObject shopBG = Sprite("OBJ_ShopBG", store);
		global::Build.Add<Renderer>(Button("OBJ_BikeShop", shopBG, fe, "ActivateBikeShop"));
		global::Build.Add<Renderer>(Button("OBJ_CostumeShop", shopBG, fe, "ActivateCostumeShop"));
		global::Build.Add<NumberInterpolator>(Text("OBJ_MoneyText", shopBG, "0"));
		global::Build.Add<UIScrollList>(Obj("OBJ_BikeList", shopBG));
		global::Build.Add<UIScrollList>(Obj("OBJ_CostumeList", shopBG));

		GameObject options = Panel("OBJ_OptionsPanel", root, Vector3.zero, 0.3f);
		Button("OBJ_FlipHandLeft", options, fe, "FlipHand");
		Button("OBJ_FlipHandRight", options, fe, "FlipHand");
		Sprite("OBJ_X", Button("OBJ_MuteSound", options, fe, "MuteSound"));
		Sprite("OBJ_X", Button("OBJ_MuteMusic", options, fe, "MuteMusic"));
		Button("OBJ_DeleteSaveButton", options, fe, "PromptReset");
		Button("OBJ_Restore", options, fe, "BringInSync");
		Button("OBJ_Back", options, fe, "ReturnToMain");

		GameObject retrieval = Panel("OBJ_RetrievalPanel", root, Vector3.zero, 0.3f);
		Text("TXT_Description", retrieval, "PLEASE WAIT WHILE WE CHECK FOR YOUR PURCHASE INFORMATION");
		Button("OBJ_BuyFull", retrieval, fe, "AttemptGameBuy").SetActive(false);
		Button("OBJ_Close", retrieval, fe, "CloseRetrieval");

		GameObject prompt = Obj("OBJ_FacebookPrompt", root);
		Sprite("OBJ_Shade", Panel("OBJ_Background", prompt, Vector3.zero, 0.2f));
		GameObject fb = Panel("OBJ_PanelBG", prompt, Vector3.zero, 0.3f);
		Button("OBJ_Accept", fb, fe, "ConfirmFacebook");
		Button("OBJ_Deny", fb, fe, "DenyFacebook");

		GameObject reset = Panel("OBJ_DeleteSave", root, Vector3.zero, 0.3f);
		Button("OBJ_Delete", reset, fe, "DeleteSave");
		Button("OBJ_Keep", reset, fe, "KeepSave");
	}

	static GameObject Obj(string name, GameObject parent)
	{
		return global::Build.Obj(name, parent, null, UI);
	}

	static GameObject Panel(string name, GameObject parent, Vector3 shown, float time)
	{
		return Panel(name, parent, shown, time, shown + OFF);
	}

	static GameObject Panel(string name, GameObject parent, Vector3 shown, float time, Vector3 hidden)
	{
		GameObject go = global::Build.Obj(name, parent, null, UI, false);
		go.transform.localPosition = hidden;
		UIPanel panel = global::Build.Add<UIPanel>(go);
		for (int i = 0; i < 4; ++i)
		{
			EZTransition t = panel.transitions.list[i];
			t.animationTypes = new EZAnimation.ANIM_TYPE[] { EZAnimation.ANIM_TYPE.Translate };
			t.animParams = new AnimParams[] { new AnimParams { mode = EZAnimation.ANIM_MODE.To, duration = time, vec = i < 2 ? shown : hidden } };
		}
		return go;
	}

	public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method)
	{
		GameObject go = global::Build.Obj(name, parent, null, UI);
		global::Build.Add<BoxCollider>(go);
		UIButton b = global::Build.Add<UIButton>(go);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		return go;
	}

	public static GameObject Text(string name, GameObject parent, string text)
	{
		GameObject go = global::Build.Obj(name, parent, null, UI);
		global::Build.Add<Renderer>(go);
		global::Build.Add<SpriteText>(go).Text = text;
		return go;
	}

	public static GameObject Sprite(string name, GameObject parent)
	{
		GameObject go = global::Build.Obj(name, parent, null, UI);
		global::Build.Add<Renderer>(go);
		global::Build.Add<PackedSprite>(go);
		return go;
	}

	static void Model(GameObject parent, string bike, string body)
	{
		global::Build.Add<Renderer>(Obj("Bike", parent)).sharedMaterial = Resources.Load("_FBXImports/Materials/" + bike) as Material;
		global::Build.Add<Renderer>(Obj("Body", parent)).sharedMaterial = Resources.Load("_FBXImports/Materials/" + body) as Material;
	}
}
