// Stand-in for the game engine's audio (UnityEngine): AudioClip (a name and a length) and AudioSource (plays silently:
// isPlaying until the clip's length runs out unless looping; pause holds the time; a delayed play starts after its delay).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_Length = 1f;

		public float length { get { return m_Length; } }

		/// <summary>Resources.Load of an audio file: the length from a WAV header (data bytes / byte rate), 1 s otherwise.</summary>
		internal static AudioClip LoadFile(string path)
		{
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(path);
			byte[] b = File.ReadAllBytes(path);
			if(b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				return clip;
			int byteRate = 0;
			for(int pos = 12; pos + 8 <= b.Length; )
			{
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if(id == "fmt " && pos + 20 <= b.Length)
					byteRate = BitConverter.ToInt32(b, pos + 16);
				else if(id == "data" && byteRate > 0)
				{
					clip.m_Length = (float)size / byteRate;
					break;
				}
				if(size < 0)
					break;
				pos += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private bool m_Playing = false;
		private bool m_Paused = false;
		private float m_Delay = 0f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop = false;
		public bool mute = false;
		public float time = 0f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float pan = 0f;

		/// <summary>True from Play (or PlayDelayed) until the clip ends or is stopped; false while paused.</summary>
		public bool isPlaying
		{
			get { return m_Playing && !m_Paused; }
		}

		/// <summary>Continues a paused clip, otherwise starts the clip from its beginning. Without a clip nothing plays.</summary>
		public void Play()
		{
			if(m_Paused)
			{
				m_Paused = false;
				return;
			}
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			m_Paused = false;
			m_Playing = clip != null;
			m_Delay = delay;
			time = 0f;
		}

		public void Pause()
		{
			if(m_Playing)
				m_Paused = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Delay = 0f;
			time = 0f;
		}

		// Audio runs in real time, as in the engine: it advances by the unscaled frame time, not the scaled deltaTime.
		internal override void Tick(float deltaTime)
		{
			if(!m_Playing || m_Paused)
				return;
			float step = Engine.FrameTime;
			if(m_Delay > 0f)
			{
				m_Delay -= step;
				if(m_Delay > 0f)
					return;
				step = -m_Delay;
				m_Delay = 0f;
			}
			time += step * pitch;
			if(time >= clip.length)
			{
				if(loop && clip.length > 0f)
					time %= clip.length;
				else
					Stop();
			}
		}
	}
}
