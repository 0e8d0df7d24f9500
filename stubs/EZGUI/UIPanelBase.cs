// Replacement for the sprite/GUI kit's UIPanelBase: bring in / dismiss by transition, activation, one-shot completion delegates.
using UnityEngine;

public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

public abstract class UIPanelBase : MonoBehaviour
{
	// Stand-in only, for the host: true from the start of a bring-in, false from the start of a dismiss.
	public bool IsShown { get; set; }

	private EZTransition m_Current;
	private TransitionCompleteDelegate m_TempDelegates;

	public abstract EZTransitionList Transitions { get; }

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode)
	{
		return Transitions.list[(int)mode];
	}

	public void BringIn()
	{
		StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void Dismiss()
	{
		StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	// A running transition jumps to its end first. A bring-in activates the object now, a dismiss
	// deactivates it when it ends.
	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (m_Current != null)
		{
			m_Current.StopSafe();
		}
		IsShown = mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack;
		if (IsShown)
		{
			gameObject.SetActive(true);
		}
		m_Current = GetTransition(mode);
		m_Current.Start(this);
	}

	// Called once, when the next transition of this panel ends.
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		m_TempDelegates += del;
	}

	internal void TransitionEnded(EZTransition transition)
	{
		if (transition != m_Current)
		{
			return;
		}
		m_Current = null;
		if (!IsShown)
		{
			gameObject.SetActive(false);
		}
		TransitionCompleteDelegate temp = m_TempDelegates;
		m_TempDelegates = null;
		if (temp != null)
		{
			temp(this, transition);
		}
	}
}
