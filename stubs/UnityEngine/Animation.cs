// Stand-in for the game engine's legacy Animation (UnityEngine): clips by name with a length, play/queued play/stop, states whose
// time advances by deltaTime * speed each frame; a clip that does not loop stops at its end and rewinds (WrapMode.Once).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationState
	{
		internal Animation m_Owner;
		internal bool m_Playing;
		internal bool m_Loop;
		private string m_Name;
		private float m_Length;

		public float time = 0f;
		public float speed = 1f;

		internal AnimationState(Animation owner, string name, float length, bool loop)
		{
			m_Owner = owner;
			m_Name = name;
			m_Length = length;
			m_Loop = loop;
		}

		public string name { get { return m_Name; } }
		public float length { get { return m_Length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_States = new List<AnimationState>();
		private string m_Queued;

		/// <summary>Stand-in only (host): adds a clip of that length in seconds; a looping one plays until stopped.</summary>
		public void AddClip(string name, float length, bool loop = false)
		{
			States().RemoveAll(s => s.name == name);
			m_States.Add(new AnimationState(this, name, length, loop));
		}

		/// <summary>The named state, or null when there is no such clip.</summary>
		public AnimationState this[string name]
		{
			get { return States().Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return States().Exists(s => s.m_Playing); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.m_Playing;
		}

		/// <summary>Plays the first clip added.</summary>
		public bool Play()
		{
			return States().Count > 0 && Play(m_States[0].name);
		}

		/// <summary>Stops the other clips (all clips are on one layer); a clip already playing goes on from where it is.</summary>
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[name];
			if(state == null)
				return false;
			foreach(AnimationState other in m_States)
			{
				if(other != state && other.m_Playing)
				{
					other.m_Playing = false;
					other.time = 0f;
				}
			}
			state.m_Playing = true;
			return true;
		}

		/// <summary>Plays the clip once no other clip plays (QueueMode.CompleteOthers).</summary>
		public AnimationState PlayQueued(string name)
		{
			m_Queued = name;
			return this[name];
		}

		/// <summary>Stops every clip and rewinds it; a queued clip is dropped.</summary>
		public void Stop()
		{
			m_Queued = null;
			foreach(AnimationState state in States())
			{
				state.m_Playing = false;
				state.time = 0f;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		internal override void Tick(float deltaTime)
		{
			foreach(AnimationState state in States())
			{
				if(!state.m_Playing)
					continue;
				state.time += deltaTime * state.speed;
				if(!state.m_Loop && state.time >= state.length)
				{
					state.m_Playing = false;
					state.time = 0f;
				}
			}
			if(m_Queued != null && !isPlaying)
			{
				Play(m_Queued);
				m_Queued = null;
			}
		}

		// An instantiated copy first shares the original's states; it takes its own copies here.
		private List<AnimationState> States()
		{
			if(m_States.Count > 0 && !ReferenceEquals(m_States[0].m_Owner, this))
			{
				List<AnimationState> own = new List<AnimationState>();
				foreach(AnimationState s in m_States)
				{
					AnimationState copy = new AnimationState(this, s.name, s.length, s.m_Loop);
					copy.time = s.time;
					copy.speed = s.speed;
					copy.m_Playing = s.m_Playing;
					own.Add(copy);
				}
				m_States = own;
			}
			return m_States;
		}
	}
}
