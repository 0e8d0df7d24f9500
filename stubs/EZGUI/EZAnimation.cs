// Replacement for the sprite/GUI kit's EZAnimation: modes, types, easing, and the timed base of AnimatePosition and FadeMaterial.
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE
	{
		To,
		FromTo
	}

	public enum ANIM_TYPE
	{
		Translate,
		FadeMaterial
	}

	public enum EASING_TYPE
	{
		Linear
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	protected ANIM_MODE m_Mode;
	private Interpolator m_Interpolator;
	private float m_Duration;
	private float m_Delay;
	private float m_Elapsed;
	private bool m_Begun;

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		return Linear;
	}

	private static float Linear(float time, float start, float delta, float duration)
	{
		return start + delta * time / duration;
	}

	protected void Setup(ANIM_MODE mode, Interpolator interp, float duration, float delay)
	{
		m_Mode = mode;
		m_Interpolator = interp != null ? interp : Linear;
		m_Duration = duration;
		m_Delay = delay;
	}

	// True once the animated object is destroyed: the animation then stops untouched.
	protected abstract bool SubjectGone { get; }

	// Takes the start and end values, the start from the subject as it is now.
	protected abstract void Begin();

	// Sets the subject to fraction t of the way (1 gives the end value exactly).
	protected abstract void Apply(float t);

	// Advances by dt unscaled seconds (delay first); false once finished.
	internal bool Step(float dt)
	{
		if (SubjectGone)
		{
			return false;
		}

		m_Elapsed += dt;
		if (m_Elapsed < m_Delay)
		{
			return true;
		}

		if (!m_Begun)
		{
			m_Begun = true;
			Begin();
		}

		float time = m_Elapsed - m_Delay;
		if (time < m_Duration)
		{
			Apply(m_Interpolator(time, 0f, 1f, m_Duration));
			return true;
		}

		Apply(1f);
		return false;
	}

	// Puts the subject at the end value at once (its transition was stopped early).
	internal void End()
	{
		if (SubjectGone)
		{
			return;
		}

		if (!m_Begun)
		{
			m_Begun = true;
			Begin();
		}
		Apply(1f);
	}
}
