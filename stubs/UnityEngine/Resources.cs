// Stand-in for the game engine's Resources, TextAsset, WWW and AssetBundle (UnityEngine): files under Engine.ResourcesPath,
// prefabs the host registered, file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		// By path without extension: registered prefab, else .xml/.txt/.bytes -> TextAsset, audio -> AudioClip,
		// images -> Texture2D, .mat -> Material; the same path gives the same object; null when missing.
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (Engine.s_Prefabs.TryGetValue(path, out prefab) && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(prefab)))
				return prefab;
			string key = path + "|" + (systemTypeInstance == null ? string.Empty : systemTypeInstance.FullName);
			Object cached;
			if (s_Cache.TryGetValue(key, out cached))
				return cached;
			string dir = Resolve(Engine.ResourcesPath, Path.GetDirectoryName(path));
			if (dir == null)
				return null;
			string fileName = Path.GetFileName(path);
			Object result = null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase))
					continue;
				Object o = LoadFile(file, systemTypeInstance);
				if ((object)o != null)
				{
					o.m_Name = fileName;
					result = o;
					break;
				}
			}
			if ((object)result != null)
				s_Cache[key] = result;
			return result;
		}

		private static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object o = null;
			if (ext == ".xml" || ext == ".txt" || ext == ".bytes")
				o = new TextAsset(File.ReadAllBytes(file));
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
				o = AudioClip.LoadFile(file);
			else if (ext == ".png" || ext == ".jpg" || ext == ".tga")
				o = Texture2D.LoadFile(file);
			else if (ext == ".mat")
				o = Material.LoadFile(file);
			if ((object)o != null && type != null && !type.IsInstanceOfType(o))
				return null;
			return o;
		}

		// Folder names matched without regard to case, as the engine's asset paths are.
		private static string Resolve(string root, string relative)
		{
			string dir = root;
			if (!Directory.Exists(dir))
				return null;
			if (string.IsNullOrEmpty(relative))
				return dir;
			foreach (string part in relative.Split('/', '\\'))
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						if (Path.GetFileName(d) == part)
							break;
					}
				}
				if (next == null)
					return null;
				dir = next;
			}
			return dir;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public sealed class AssetBundle : Object
	{
		public Object[] LoadAll()
		{
			return new Object[0];
		}
	}

	// Only file:// addresses are read (at once, so isDone is true); others report an error.
	public sealed class WWW
	{
		private byte[] m_Bytes;
		private string m_Error;

		public WWW(string url)
		{
			const string prefix = "file://";
			if (!url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				m_Error = "Couldn't resolve host (no network in the stand-in): " + url;
				return;
			}
			try
			{
				m_Bytes = File.ReadAllBytes(url.Substring(prefix.Length));
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached: each call reads the file again. Unity uses
		/// the version to decide whether a cached copy can be reused.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public AssetBundle assetBundle { get { return m_Bytes == null ? null : new AssetBundle(); } }
	}
}
