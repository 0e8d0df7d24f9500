// Stand-in for PreviewLabs' PlayerPrefs: working replacement; int and float keys kept in memory, read from
// FilePath at first use and written back to it on Flush (one "type<TAB>key<TAB>value" line per key, invariant culture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> m_Keys = null;
		static string m_FilePath = "playerprefs.txt";

		// Stand-in only: the save file (relative paths from the current directory). Setting it drops the keys in
		// memory, so the next call reads the file again (as a new run of the program would).
		public static string FilePath
		{
			get { return m_FilePath; }
			set { m_FilePath = value; m_Keys = null; }
		}

		static Dictionary<string, object> Keys
		{
			get
			{
				if (m_Keys == null)
				{
					m_Keys = new Dictionary<string, object>();
					if (File.Exists(m_FilePath))
					{
						foreach (string line in File.ReadAllLines(m_FilePath))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3)
								continue;
							if (parts[0] == "i")
								m_Keys[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
							else if (parts[0] == "f")
								m_Keys[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
						}
					}
				}
				return m_Keys;
			}
		}

		public static void SetInt(string key, int value) { Keys[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Keys.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetFloat(string key, float value) { Keys[key] = value; }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Keys.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static void DeleteAll() { Keys.Clear(); }

		public static void Flush()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Keys)
			{
				string type = pair.Value is int ? "i" : "f";
				text.Append(type).Append('\t').Append(pair.Key).Append('\t')
					.Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)).Append('\n');
			}
			File.WriteAllText(m_FilePath, text.ToString());
		}
	}
}
