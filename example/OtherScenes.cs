// Console host playing the engine's part: builds the Credits, expansion-file and analytics sample scenes.
using UnityEngine;

public static class OtherScenes
{
	public const string Expansion = "ExpansionFiles";
	public const string Analytics = "AnalyticsSample";

	public static bool Build(string name)
	{
		if (name == "Credits")
		{
			global::Build.Add<Camera>(global::Build.Obj("CAM_Credits", (Transform)null, "MainCamera"));
			return true;
		}
		if (name == Expansion)
		{
			global::Build.Add<Camera>(global::Build.Obj("CAM_Main", (Transform)null, "MainCamera", 5));
			GameObject go = global::Build.Obj("OBJ_Downloader", (Transform)null, null, 5);
			DownloadObbExample obb = global::Build.Add<DownloadObbExample>(go);
			obb.m_VisualText = FrontEndScene.Text("TXT_Message", go, string.Empty).GetComponent<SpriteText>();
			obb.m_Confirm = FrontEndScene.Button("OBJ_Confirm", go, null, string.Empty).GetComponent<UIButton>();
			obb.m_Deny = FrontEndScene.Button("OBJ_Deny", go, null, string.Empty).GetComponent<UIButton>();
			obb.m_Confirm.transform.localPosition = new Vector3(-10f, -20f, 0f);
			obb.m_Deny.transform.localPosition = new Vector3(10f, -20f, 0f);
			obb.m_Confirm.gameObject.SetActive(false);
			obb.m_Deny.gameObject.SetActive(false);
			return true;
		}
		if (name == Analytics)
		{
			GameObject cam = global::Build.Obj("CAM_Main", (Transform)null, "MainCamera");
			global::Build.Add<Camera>(cam);
			global::Build.Add<FlurryIOSUseexample>(cam);
			return true;
		}
		return false;
	}
}
