// Replacement for the sprite/GUI kit's SuperSprite: named animations made of sprites, played, paused and stopped by name (frames not simulated: one plays until stopped).
using UnityEngine;

public class SuperSpriteAnimElement
{
	public PackedSprite sprite;
}

public class SuperSpriteAnim
{
	public string name;
	public SuperSpriteAnimElement[] spriteAnims = new SuperSpriteAnimElement[0];
}

public class SuperSprite : MonoBehaviour
{
	public SuperSpriteAnim[] animations = new SuperSpriteAnim[0];

	private SuperSpriteAnim m_CurAnim;
	private bool m_Playing;
	private bool m_Paused;

	public SuperSpriteAnim GetAnim(string name)
	{
		foreach (SuperSpriteAnim anim in animations)
		{
			if (anim.name == name)
			{
				return anim;
			}
		}
		return null;
	}

	// An unknown name leaves the current animation as it is.
	public void PlayAnim(string name)
	{
		SuperSpriteAnim anim = GetAnim(name);
		if (anim == null)
		{
			return;
		}
		m_CurAnim = anim;
		m_Playing = true;
		m_Paused = false;
	}

	public void StopAnim()
	{
		m_Playing = false;
		m_Paused = false;
	}

	public void PauseAnim()
	{
		m_Paused = m_Playing;
	}

	public void UnpauseAnim()
	{
		m_Paused = false;
	}

	public bool IsAnimating()
	{
		return m_Playing && !m_Paused && m_CurAnim != null;
	}
}
