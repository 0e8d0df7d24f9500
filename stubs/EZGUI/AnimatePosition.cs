// Replacement for the sprite/GUI kit's AnimatePosition: moves a transform's local position over time.
using UnityEngine;

/// <summary>
/// Moves a transform's local position to a target over time; unlike the sprite kit, whose Do calls
/// startDel and del at start and finish, this Do ignores both.
/// </summary>
public class AnimatePosition : EZAnimation
{
	private Transform m_Subject;
	private Vector3 m_Vec;
	private Vector3 m_Vec2;
	private Vector3 m_Start;
	private Vector3 m_End;

	// To: to dest; FromTo: from vec to vec2.
	internal AnimatePosition(Transform subject, ANIM_MODE mode, Vector3 vec, Vector3 vec2, Interpolator interp, float duration, float delay)
	{
		m_Subject = subject;
		m_Vec = vec;
		m_Vec2 = vec2;
		Setup(mode, interp, duration, delay);
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimatePosition anim = new AnimatePosition(sub.transform, mode, dest, dest, interp, dur, delay);
		EZAnimator.Run(anim.Step);
		return anim;
	}

	protected override bool SubjectGone
	{
		get { return m_Subject == null; }
	}

	protected override void Begin()
	{
		m_Start = m_Mode == ANIM_MODE.FromTo ? m_Vec : m_Subject.localPosition;
		m_End = m_Mode == ANIM_MODE.To ? m_Vec : m_Vec2;
	}

	protected override void Apply(float t)
	{
		m_Subject.localPosition = t >= 1f ? m_End : m_Start + (m_End - m_Start) * t;
	}
}
