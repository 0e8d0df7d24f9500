// Replacement for the sprite/GUI kit's UIListItemContainer: a scroll-list item with its data.
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIObject
{
	public object Data { get; set; }
}
