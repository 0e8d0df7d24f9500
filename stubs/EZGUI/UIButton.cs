// Replacement for the sprite/GUI kit's UIButton: data, tint, value-changed delegates and the method it invokes by name when tapped.
using UnityEngine;

public class UIButton : SpriteRoot, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;

	private EZValueChangedDelegate m_ChangeDelegate;

	public object Data { get; set; }

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_ChangeDelegate += del;
	}

	// Stand-in only, for the host: a tap released on the button. Runs the value-changed delegates,
	// then sends methodToInvoke to scriptWithMethodToInvoke's object. False (nothing done) while its
	// object is inactive.
	public bool Tap()
	{
		if (!gameObject.activeInHierarchy)
		{
			return false;
		}
		if (m_ChangeDelegate != null)
		{
			m_ChangeDelegate(this);
		}
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke);
		}
		return true;
	}
}
