// Replacement for the sprite/GUI kit's EZTransition and AnimParams: a panel's named set of animations, run over frames, then its end delegates.
using System.Collections.Generic;
using UnityEngine;

public class AnimParams
{
	public EZAnimation.ANIM_MODE mode;
	public float delay;
	public float duration;
	public Vector3 vec;
	public Vector3 vec2;
	public Color color;
	public Color color2;
}

public class EZTransition
{
	public delegate void OnTransitionCallback(EZTransition transition);

	public string name;
	public EZAnimation.ANIM_TYPE[] animationTypes = new EZAnimation.ANIM_TYPE[0];
	public AnimParams[] animParams = new AnimParams[0];

	private OnTransitionCallback m_EndDelegates;
	private UIPanelBase m_Panel;
	private List<EZAnimation> m_Anims = new List<EZAnimation>();
	private int m_Run;

	public EZTransition(string name)
	{
		this.name = name;
	}

	public void AddTransitionEndDelegate(OnTransitionCallback del)
	{
		m_EndDelegates += del;
	}

	// Same types and parameters, nothing running, no delegates.
	internal EZTransition Copy()
	{
		EZTransition copy = new EZTransition(name);
		copy.animationTypes = (EZAnimation.ANIM_TYPE[])animationTypes.Clone();
		copy.animParams = new AnimParams[animParams.Length];
		for (int i = 0; i < animParams.Length; ++i)
		{
			AnimParams p = animParams[i];
			copy.animParams[i] = new AnimParams { mode = p.mode, delay = p.delay, duration = p.duration, vec = p.vec, vec2 = p.vec2, color = p.color, color2 = p.color2 };
		}
		return copy;
	}

	// Starts the animations on the panel; they end on a later frame (even with none).
	internal void Start(UIPanelBase panel)
	{
		StopSafe();
		m_Panel = panel;
		for (int i = 0; i < animParams.Length; ++i)
		{
			AnimParams p = animParams[i];
			if (animationTypes[i] == EZAnimation.ANIM_TYPE.Translate)
			{
				m_Anims.Add(new AnimatePosition(panel.transform, p.mode, p.vec, p.vec2, null, p.duration, p.delay));
			}
			else if (panel.renderer != null)
			{
				m_Anims.Add(new FadeMaterial(panel.renderer.material, p.mode, p.color, p.color2, null, p.duration, p.delay));
			}
		}
		int run = ++m_Run;
		EZAnimator.Run(delegate(float dt) { return Step(run, dt); });
	}

	// Stops at once, the subject left at the animations' end values; no end delegates.
	internal void StopSafe()
	{
		++m_Run;
		foreach (EZAnimation anim in m_Anims)
		{
			anim.End();
		}
		m_Anims.Clear();
		m_Panel = null;
	}

	private bool Step(int run, float dt)
	{
		if (run != m_Run)
		{
			return false;
		}
		if (m_Panel == null)
		{
			StopSafe();
			return false;
		}

		m_Anims.RemoveAll(delegate(EZAnimation anim) { return !anim.Step(dt); });
		if (m_Anims.Count > 0)
		{
			return true;
		}

		UIPanelBase panel = m_Panel;
		m_Panel = null;
		++m_Run;
		panel.TransitionEnded(this);
		if (m_EndDelegates != null)
		{
			m_EndDelegates(this);
		}
		return false;
	}
}
