// Replacement for the sprite/GUI kit's SpriteRoot: the tint color of a sprite (no mesh drawn).
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;

	public void SetColor(Color c)
	{
		color = c;
	}
}
