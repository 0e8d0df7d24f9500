// Console host playing the engine's part: starts the first scene, runs frames and reads player/physics commands from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	static bool s_Running = true;
	static bool s_MouseHeld;
	static int s_Loads;
	static Dictionary<int, Vector2> s_Fingers = new Dictionary<int, Vector2>();

	public static int Main(string[] args)
	{
		string start = "FrontEnd";
		for (int i = 0; i + 1 < args.Length; ++i)
		{
			if (args[i] == "--platform")
			{
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
				if (Application.platform == RuntimePlatform.Android)
				{
					start = OtherScenes.Expansion;
				}
			}
		}
		for (int i = 0; i + 1 < args.Length; ++i)
		{
			if (args[i] == "--scene")
			{
				start = args[i + 1];
			}
		}
		Engine.SceneBuilder = BuildScene;
		Engine.OnOpenURL = delegate(string url) { Console.WriteLine("open url: " + url); };
		Engine.OnQuit = delegate { s_Running = false; Console.WriteLine("quit"); };
		Prefabs.RegisterAll();
		Console.WriteLine("platform " + Application.platform + ", scene " + start);
		Dictionary<string, string> before = Snapshot();
		Application.LoadLevel(start);
		Frames(40);
		Report(before, 0);
		string line;
		while (s_Running && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			Run(line);
		}
		if (s_Running)
		{
			Application.Quit();
		}
		return 0;
	}

	public static void BuildScene(string name)
	{
		++s_Loads;
		if (name == "FrontEnd")
		{
			FrontEndScene.Build();
		}
		else if (name.StartsWith("LVL_"))
		{
			LevelScene.Build(name);
		}
		else if (!OtherScenes.Build(name))
		{
			Console.WriteLine("no such scene: " + name);
		}
	}

	static void Run(string line)
	{
		string[] a = Words(line);
		Dictionary<string, string> before = Snapshot();
		int loads = s_Loads;
		try
		{
			if (!Do(a))
			{
				Console.WriteLine("commands: frames N | tap PATH | send PATH METHOD | mouse down|move|up X Y | touch began|moved|ended X Y [FINGER] | trigger PATH PATH | collide PATH PATH VX VY VZ | velocity PATH VX VY VZ | wheels on|off [GROUND_PATH] | show [PATH] | pause on|off | quit");
				return;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
			return;
		}
		if (a[0] != "show" && s_Running)
		{
			Report(before, loads);
		}
	}

	static string[] Words(string line)
	{
		List<string> words = new List<string>();
		string[] quoted = line.Split('"');
		for (int i = 0; i < quoted.Length; ++i)
		{
			if (i % 2 == 1)
			{
				words.Add(quoted[i]);
			}
			else
			{
				words.AddRange(quoted[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			}
		}
		return words.ToArray();
	}

	static bool Do(string[] a)
	{
		if (a.Length == 0)
		{
			return false;
		}
		switch (a[0])
		{
			case "frames":
				Frames(a.Length > 1 ? int.Parse(a[1]) : 1);
				return true;
			case "tap":
				if (a.Length < 2) return false;
				Tap(Need(a[1]));
				Frames(1);
				return true;
			case "send":
				if (a.Length < 3) return false;
				Engine.Send(Need(a[1]), a[2]);
				Frames(1);
				return true;
			case "mouse":
				if (a.Length < 4) return false;
				if (a[1] == "down") s_MouseHeld = true;
				else if (a[1] == "up") s_MouseHeld = false;
				else if (a[1] != "move") return false;
				Input.SetMouse(new Vector3(F(a[2]), F(a[3]), 0f), s_MouseHeld);
				Frames(1);
				return true;
			case "touch":
				if (a.Length < 4) return false;
				Touch(a[1], new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? int.Parse(a[4]) : 0);
				Frames(1);
				return true;
			case "trigger":
				if (a.Length < 3) return false;
				Engine.Trigger(Need(a[1]), Need(a[2]));
				Frames(1);
				return true;
			case "collide":
				if (a.Length < 6) return false;
				Engine.Collide(Need(a[1]), Need(a[2]), V(a, 3));
				Frames(1);
				return true;
			case "velocity":
				if (a.Length < 5) return false;
				Need(a[1]).GetComponent<Rigidbody>().velocity = V(a, 2);
				Console.WriteLine("velocity of " + a[1] + " = " + V(a, 2));
				return true;
			case "wheels":
				if (a.Length < 2 || (a[1] != "on" && a[1] != "off")) return false;
				Wheels(a[1] == "on", a.Length > 2 ? Need(a[2]).GetComponent<Collider>() : null);
				return true;
			case "show":
				Show.Tree(a.Length > 1 ? Need(a[1]) : null);
				return true;
			case "pause":
				if (a.Length < 2 || (a[1] != "on" && a[1] != "off")) return false;
				AppPause(a[1] == "on");
				Console.WriteLine("app " + (a[1] == "on" ? "paused" : "resumed"));
				return true;
			case "quit":
				Application.Quit();
				return true;
		}
		return false;
	}

	// The app sent to the background or back, as the phone does.
	public static void AppPause(bool paused)
	{
		foreach (GameObject go in Engine.Objects.ToArray())
		{
			Engine.Send(go, "OnApplicationPause", paused);
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && s_Running; ++i)
		{
			Engine.Frame();
		}
	}

	static GameObject Need(string path)
	{
		GameObject go = Build.Find(path);
		if (go == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return go;
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static Vector3 V(string[] a, int i)
	{
		return new Vector3(F(a[i]), F(a[i + 1]), F(a[i + 2]));
	}

	static void Tap(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
		{
			throw new ArgumentException(go.name + " has no button");
		}
		string blocker = Blocker(button);
		if (blocker != null)
		{
			Console.WriteLine("  tap caught by " + blocker);
		}
		else if (!button.Tap())
		{
			Console.WriteLine("  button is off");
		}
	}

	static string Blocker(UIButton button)
	{
		if (button.collider != null && !button.collider.enabled)
		{
			return button.name + "'s own collider being off";
		}
		List<Transform> near = new List<Transform>();
		foreach (Transform t in button.transform)
		{
			near.Add(t);
		}
		if (button.transform.parent != null)
		{
			foreach (Transform t in button.transform.parent)
			{
				near.Add(t);
			}
		}
		foreach (Transform t in near)
		{
			Collider c = t.GetComponent<Collider>();
			if (c != null && c.enabled && t.gameObject.activeInHierarchy && t.GetComponent<UIButton>() == null && t.GetComponent<UIPanelBase>() == null)
			{
				return t.name;
			}
		}
		return null;
	}

	static void Touch(string phase, Vector2 pos, int finger)
	{
		TouchPhase p = phase == "began" ? TouchPhase.Began : phase == "moved" ? TouchPhase.Moved : phase == "ended" ? TouchPhase.Ended : (TouchPhase)(-1);
		if (p < 0)
		{
			throw new ArgumentException("touch began|moved|ended");
		}
		List<UnityEngine.Touch> all = new List<UnityEngine.Touch>();
		foreach (KeyValuePair<int, Vector2> f in s_Fingers)
		{
			if (f.Key != finger)
			{
				all.Add(new UnityEngine.Touch(f.Key, f.Value, TouchPhase.Stationary));
			}
		}
		all.Add(new UnityEngine.Touch(finger, pos, p));
		if (p == TouchPhase.Ended || p == TouchPhase.Canceled)
		{
			s_Fingers.Remove(finger);
		}
		else
		{
			s_Fingers[finger] = pos;
		}
		Input.SetTouches(all.ToArray());
	}

	static void Wheels(bool grounded, Collider ground)
	{
		int n = 0;
		foreach (GameObject go in Engine.Objects)
		{
			foreach (WheelCollider w in go.GetComponents<WheelCollider>())
			{
				w.SetGround(grounded, ground);
				++n;
			}
		}
		Console.WriteLine(n + " wheels " + (grounded ? "on " + (ground != null ? ground.name : "the ground") : "off the ground"));
	}

	static Dictionary<string, string> Snapshot()
	{
		Dictionary<string, string> state = new Dictionary<string, string>();
		foreach (GameObject go in Engine.Objects)
		{
			string key = Build.PathOf(go.transform);
			string k = key;
			for (int i = 2; state.ContainsKey(k); ++i)
			{
				k = key + "#" + i;
			}
			state[k] = Show.State(go);
		}
		return state;
	}

	static void Report(Dictionary<string, string> before, int loads)
	{
		Dictionary<string, string> after = Snapshot();
		if (s_Loads != loads)
		{
			List<string> shown = new List<string>();
			foreach (GameObject go in Engine.Objects)
			{
				UIPanelBase panel = go.GetComponent<UIPanelBase>();
				if (panel != null && panel.IsShown && go.activeInHierarchy)
				{
					shown.Add(go.name);
				}
			}
			Console.WriteLine("  scene " + Application.loadedLevelName + " loaded (" + after.Count + " objects" + (shown.Count > 0 ? "; panels shown: " + string.Join(", ", shown) : string.Empty) + ")");
			return;
		}
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> kv in after)
		{
			string old;
			if (!before.TryGetValue(kv.Key, out old))
			{
				sb.AppendLine("  + " + kv.Key + " " + kv.Value);
			}
			else if (old != kv.Value && !(kv.Value.Length == 0 && old.StartsWith("playing ")))
			{
				sb.AppendLine("  ~ " + kv.Key + ": " + (old.Length > 0 ? old : "-") + " => " + (kv.Value.Length > 0 ? kv.Value : "-"));
			}
		}
		foreach (string k in before.Keys)
		{
			if (!after.ContainsKey(k))
			{
				sb.AppendLine("  - " + k);
			}
		}
		Console.Write(sb.Length > 0 ? sb.ToString() : "  (no change)\n");
	}
}

public static class Show
{
	public static void Tree(GameObject top)
	{
		if (top != null)
		{
			Print(top.transform, 0);
			return;
		}
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in Engine.Objects)
		{
			if (go.transform.parent == null)
			{
				Print(go.transform, 0);
			}
		}
	}

	static void Print(Transform t, int depth)
	{
		string state = (State(t.gameObject) + Where(t)).Trim();
		Console.WriteLine(new string(' ', depth * 2) + t.name + (state.Length > 0 ? " " + state : string.Empty));
		foreach (Transform child in t)
		{
			Print(child, depth + 1);
		}
	}

	public static string State(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		if (!go.activeSelf)
		{
			sb.Append("[inactive] ");
		}
		UIPanelBase panel = go.GetComponent<UIPanelBase>();
		if (panel != null)
		{
			sb.Append(panel.IsShown ? "panel shown " : "panel dismissed ");
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button != null)
		{
			sb.Append("button" + (button.scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(button.methodToInvoke) ? "->" + button.methodToInvoke : string.Empty) + " ");
		}
		SpriteText text = go.GetComponent<SpriteText>();
		if (text != null)
		{
			sb.Append("\"" + text.Text.Replace("\n", "\\n").Replace("\r", string.Empty) + "\" ");
		}
		SpriteRoot sprite = go.GetComponent<SpriteRoot>();
		if (sprite != null && sprite.color != Color.white)
		{
			sb.Append("tint " + sprite.color.r.ToString("0.##", CultureInfo.InvariantCulture) + " ");
		}
		Renderer r = go.GetComponent<Renderer>();
		if (r != null)
		{
			if (!r.enabled)
			{
				sb.Append("renderer off ");
			}
			if (r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
			{
				sb.Append("texture " + r.sharedMaterial.mainTexture.name + " ");
			}
		}
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled)
		{
			sb.Append("collider off ");
		}
		TransitionManager fade = go.GetComponent<TransitionManager>();
		if (fade != null && fade.IsFading)
		{
			Texture2D[] screens = (Texture2D[])global::Build.Get(fade, "m_LoadingBGs");
			sb.Append("loading screen " + screens[(int)global::Build.Get(fade, "m_CurrTexture")].name + " ");
		}
		Animation anim = go.GetComponent<Animation>();
		if (anim != null && anim.isPlaying)
		{
			sb.Append("animating ");
		}
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying && audio.clip != null)
		{
			sb.Append("playing " + audio.clip.name + (audio.mute ? " (muted) " : " "));
		}
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null)
		{
			sb.Append("slider " + N(slider.Value) + " ");
		}
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null && (ps.isPlaying || ps.isPaused))
		{
			sb.Append(ps.isPaused ? "particles paused " : "particles on ");
		}
		MeshFilter mf = go.GetComponent<MeshFilter>();
		if (mf != null && mf.sharedMesh != null && mf.sharedMesh.uv.Length > 0)
		{
			sb.Append("uv " + N(mf.sharedMesh.uv[0].x) + "," + N(mf.sharedMesh.uv[0].y) + " ");
		}
		Rigidbody body = go.GetComponent<Rigidbody>();
		if (body != null && (body.isKinematic || body.IsSleeping()))
		{
			sb.Append(body.isKinematic ? "kinematic " : "asleep ");
		}
		return sb.ToString().TrimEnd();
	}

	// Only in `show`: where the object is (when it is off its parent's origin) and how it is turned.
	static string Where(Transform t)
	{
		string s = string.Empty;
		if (t.localPosition != Vector3.zero)
		{
			s += " at " + N(t.position.x) + "," + N(t.position.y) + "," + N(t.position.z);
		}
		if (t.localRotation != Quaternion.identity)
		{
			s += " rot " + N(t.localEulerAngles.x) + "," + N(t.localEulerAngles.y) + "," + N(t.localEulerAngles.z);
		}
		Rigidbody body = t.GetComponent<Rigidbody>();
		if (body != null && body.velocity != Vector3.zero)
		{
			s += " moving " + N(body.velocity.x) + "," + N(body.velocity.y) + "," + N(body.velocity.z);
		}
		return s;
	}

	static string N(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
