// Replacement for the sprite/GUI kit's UIScrollList: an ordered list of items parented to the list (item positions and scrolling not simulated).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	private List<UIListItemContainer> m_Items = new List<UIListItemContainer>();

	public int Count
	{
		get { return m_Items.Count; }
	}

	// Null when out of range.
	public IUIObject GetItem(int index)
	{
		if (index < 0 || index >= m_Items.Count)
		{
			return null;
		}
		return m_Items[index];
	}

	// itemGO is an object already made (scene object or instantiated prefab) carrying a UIListItemContainer.
	public void AddItem(GameObject itemGO)
	{
		UIListItemContainer item = itemGO.GetComponent<UIListItemContainer>();
		if (item == null)
		{
			Debug.LogError("[UIScrollList] " + itemGO.name + " has no UIListItemContainer");
			return;
		}
		itemGO.transform.parent = transform;
		m_Items.Add(item);
	}

	public void ScrollToItem(int index, float scrollTime)
	{
		// Item positions are not simulated, so there is nothing to move.
	}
}
