// Replacement for the sprite/GUI kit's EZAnimator: one kept object whose Update advances the running animations and transitions by unscaled frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EZAnimator : MonoBehaviour
{
	private static EZAnimator s_Instance;

	private List<Func<float, bool>> m_Running = new List<Func<float, bool>>();
	private List<Func<float, bool>> m_Added = new List<Func<float, bool>>();

	// step(dt) runs once a frame, from a later frame on, until it returns false.
	internal static void Run(Func<float, bool> step)
	{
		if (s_Instance == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<EZAnimator>();
		}
		s_Instance.m_Added.Add(step);
	}

	void Update()
	{
		List<Func<float, bool>> running = m_Running;
		m_Running = new List<Func<float, bool>>();
		foreach (Func<float, bool> step in running)
		{
			if (step(Engine.FrameTime))
			{
				m_Running.Add(step);
			}
		}
		m_Running.AddRange(m_Added);
		m_Added.Clear();
	}
}
