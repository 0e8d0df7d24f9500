// Replacement for the sprite/GUI kit's PackedSprite: a sprite with its render camera (animation frames not simulated).
using UnityEngine;

public class PackedSprite : SpriteRoot
{
	public Camera renderCamera;

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	public void PauseAnim()
	{
	}

	public void UnpauseAnim()
	{
	}
}
