// Replacement for the sprite/GUI kit's UISlider: a value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	private float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}
