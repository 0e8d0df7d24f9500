// Replacement for the sprite/GUI kit's FadeMaterial: changes a material's color over time.
using UnityEngine;

/// <summary>
/// Changes a material's color to a target over time; unlike the sprite kit, whose Do calls startDel
/// and del at start and finish, this Do ignores both.
/// </summary>
public class FadeMaterial : EZAnimation
{
	private Material m_Subject;
	private Color m_Color;
	private Color m_Color2;
	private Color m_Start;
	private Color m_End;

	// To: to dest; FromTo: from color to color2.
	internal FadeMaterial(Material subject, ANIM_MODE mode, Color color, Color color2, Interpolator interp, float duration, float delay)
	{
		m_Subject = subject;
		m_Color = color;
		m_Color2 = color2;
		Setup(mode, interp, duration, delay);
	}

	public static FadeMaterial Do(Material sub, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		FadeMaterial anim = new FadeMaterial(sub, mode, dest, dest, interp, dur, delay);
		EZAnimator.Run(anim.Step);
		return anim;
	}

	protected override bool SubjectGone
	{
		get { return m_Subject == null; }
	}

	protected override void Begin()
	{
		m_Start = m_Mode == ANIM_MODE.FromTo ? m_Color : m_Subject.color;
		m_End = m_Mode == ANIM_MODE.To ? m_Color : m_Color2;
	}

	protected override void Apply(float t)
	{
		m_Subject.color = t >= 1f ? m_End : m_Start + (m_End - m_Start) * t;
	}
}
