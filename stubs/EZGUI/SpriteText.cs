// Replacement for the sprite/GUI kit's SpriteText: the text a label shows (no glyphs drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	private string m_Text = string.Empty;

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}
}
