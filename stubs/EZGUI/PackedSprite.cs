// Replacement for the sprite/GUI kit's PackedSprite: a sprite with its render camera and a paused flag for its animation (frames not simulated).
using UnityEngine;

public class PackedSprite : SpriteRoot
{
	public Camera renderCamera;

	// Stand-in only, for the host: set by PauseAnim, cleared by UnpauseAnim.
	public bool IsPaused { get; private set; }

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	public void PauseAnim()
	{
		IsPaused = true;
	}

	public void UnpauseAnim()
	{
		IsPaused = false;
	}
}
