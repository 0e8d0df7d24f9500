// Stand-in for the game engine's ParticleSystem (UnityEngine): no particles, only the play state: play, pause, stop,
// alive while playing or paused; a system that does not loop stops after its duration.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_Playing = false;
		private bool m_Paused = false;

		public float time = 0f;
		public float duration = 1f;
		public bool loop = false;
		public Color startColor = Color.white;

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }

		/// <summary>Continues a paused system, starts a stopped one from time 0; a playing one goes on.</summary>
		public void Play(bool withChildren = true)
		{
			ForEach(withChildren, delegate(ParticleSystem p)
			{
				if(!p.m_Playing)
					p.time = 0f;
				p.m_Playing = true;
				p.m_Paused = false;
			});
		}

		public void Pause(bool withChildren = true)
		{
			ForEach(withChildren, delegate(ParticleSystem p)
			{
				if(p.m_Playing)
					p.m_Paused = true;
			});
		}

		public void Stop(bool withChildren = true)
		{
			ForEach(withChildren, delegate(ParticleSystem p)
			{
				p.m_Playing = false;
				p.m_Paused = false;
			});
		}

		public bool IsAlive(bool withChildren = true)
		{
			bool alive = false;
			ForEach(withChildren, delegate(ParticleSystem p) { alive |= p.m_Playing; });
			return alive;
		}

		internal override void Tick(float deltaTime)
		{
			if(!m_Playing || m_Paused)
				return;
			time += deltaTime;
			if(time >= duration)
			{
				if(loop && duration > 0f)
					time %= duration;
				else
					m_Playing = false;
			}
		}

		private void ForEach(bool withChildren, Action<ParticleSystem> action)
		{
			action(this);
			if(withChildren)
				ForChildren(transform, action);
		}

		private static void ForChildren(Transform parent, Action<ParticleSystem> action)
		{
			for(int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				ParticleSystem p = child.GetComponent<ParticleSystem>();
				if(p != null)
					action(p);
				ForChildren(child, action);
			}
		}
	}
}
