// Replacement for the sprite/GUI kit's UIPanelManager: only its show modes (the index of a panel's transition).
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack
	}
}
