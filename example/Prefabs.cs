// Console host playing the engine's part: registers the prefabs the scripts load with Resources.Load and Instantiate.
using UnityEngine;

public static class Prefabs
{
	public const string Seagull = "_Prefabs/_Obstacles/OBJ_Seagull";
	public const string BoxParticle = "_Particles/PTL_BoxBreak";
	public const string SeagullParticle = "_Particles/PTL_SeagullHit";
	const string TrickViews = "_Prefabs/_HUD/_HUD_Assets/_TrickList/";

	public static void RegisterAll()
	{
		Engine.RegisterPrefab("_Prefabs/_SceneEssentials/OBJ_Ghost", Ghost());
		Engine.RegisterPrefab(TrickViews + "TrickViewWheelie", TrickView("TrickViewWheelie", "Wheelie"));
		foreach (string file in new string[] { "_XML/TricksGround", "_XML/TricksAir" })
		{
			foreach (TrickData td in Tricks(file).TrickList)
			{
				string name = "TrickView" + td.Name.Replace(" ", string.Empty);
				Engine.RegisterPrefab(TrickViews + name, TrickView(name, td.Name));
			}
		}

		ShopCollection shop = new ShopCollection().DeserializeFromString((Resources.Load("_XML/Shop") as TextAsset).text);
		for (int i = 0; i < shop.Bikes.BikeList.Count; ++i)
		{
			string name = "OBJ_BikeShopObject" + (i + 1).ToString("00");
			Engine.RegisterPrefab("_Prefabs/_FrontEnd/" + name, ShopObject(name, shop.Bikes.BikeList[i].Name));
		}
		for (int i = 0; i < shop.Costumes.CostumeList.Count; ++i)
		{
			string name = "OBJ_CostumeShopObject" + (i + 1).ToString("00");
			Engine.RegisterPrefab("_Prefabs/_FrontEnd/" + name, ShopObject(name, shop.Costumes.CostumeList[i].Name));
		}

		Engine.RegisterPrefab("_Particles/PTL_DEFAULT", Particle("PTL_DEFAULT"));
		Engine.RegisterPrefab(BoxParticle, Particle("PTL_BoxBreak"));
		Engine.RegisterPrefab(SeagullParticle, Particle("PTL_SeagullHit"));
		Engine.RegisterPrefab(Seagull, SeagullPrefab());
		Engine.RegisterPrefab("_Prefabs/_Cutscenes/OBJ_Cutscene1-1", Cutscene("OBJ_Cutscene1-1"));
	}

	internal static TrickCollection Tricks(string path)
	{
		return new TrickCollection().DeserializeFromString((Resources.Load(path) as TextAsset).text);
	}

	static GameObject Ghost()
	{
		GameObject go = Build.Obj("OBJ_Ghost");
		go.AddComponent<Renderer>();
		return go;
	}

	static GameObject TrickView(string name, string title)
	{
		GameObject go = Build.Obj(name);
		go.AddComponent<UIListItemContainer>();
		Build.Obj("TXT_Name", go).AddComponent<SpriteText>().Text = title.ToUpper();
		return go;
	}

	static GameObject ShopObject(string name, string title)
	{
		GameObject go = Build.Obj(name);
		go.AddComponent<UIListItemContainer>();
		Build.Obj("OBJ_ButtonTrigger", go).AddComponent<UIButton>();
		Build.Obj("OBJ_MoneyText", go).AddComponent<SpriteText>();
		Build.Obj("TXT_Name", go).AddComponent<SpriteText>().Text = title.ToUpper();
		return go;
	}

	static GameObject Particle(string name)
	{
		GameObject go = Build.Obj(name);
		go.AddComponent<ParticleSystem>().duration = 1f;
		return go;
	}

	static GameObject SeagullPrefab()
	{
		GameObject go = Build.Obj("OBJ_Seagull");
		go.layer = LayerMask.NameToLayer("Obstacle");
		go.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 4f);
		go.AddComponent<Renderer>();
		Animation anim = go.AddComponent<Animation>();
		anim.AddClip("Fly", 0.5f, true);
		anim.AddClip("Death", 0.5f);
		anim.Play("Fly");
		SeagulObstacle gull = go.AddComponent<SeagulObstacle>();
		gull.m_MovementVelocity = new Vector3(-15f, 0f, 0f);
		gull.m_Oscillation = 2f;
		gull.m_OscillationSpeed = 3f;
		gull.m_ParticleFile = SeagullParticle;
		gull.m_TimeToDeath = 0.5f;
		return go;
	}

	// A blank cutscene: one clip per screen ratio GameManager picks, a skip button, a background panel that fades in.
	static GameObject Cutscene(string name)
	{
		GameObject go = Build.Obj(name);
		Animation anim = go.AddComponent<Animation>();
		foreach (string ratio in new string[] { "16:9", "3:2", "4:3" })
		{
			anim.AddClip(ratio, 4f);
		}
		GameObject skip = Build.Obj("OBJ_SkipCutscene", go);
		skip.transform.localScale = new Vector3(80f, 40f, 1f);
		skip.AddComponent<Renderer>();
		skip.AddComponent<BoxCollider>();
		skip.AddComponent<UIButton>().methodToInvoke = "SkipCutscene";
		GameObject back = Build.Obj("OBJ_Background", go);
		back.AddComponent<Renderer>();
		back.AddComponent<BoxCollider>();
		EZTransition fade = back.AddComponent<UIPanel>().transitions.list[0];
		fade.animationTypes = new EZAnimation.ANIM_TYPE[] { EZAnimation.ANIM_TYPE.FadeMaterial };
		fade.animParams = new AnimParams[] { new AnimParams { mode = EZAnimation.ANIM_MODE.FromTo, duration = 0.5f, color = new Color(0f, 0f, 0f, 0f), color2 = new Color(0f, 0f, 0f, 1f) } };
		return go;
	}
}
