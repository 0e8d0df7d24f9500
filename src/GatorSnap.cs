/*
 * Plays a looping bite animation with a positional sound. Playback starts after an optional delay,
 * and the sound is played again each time the animation wraps around.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class GatorSnap : MonoBehaviour {
	private float	oldAnimTime;
	public float 	m_TimeDelay;
	private float	m_DelayTimer;
	public string	m_AnimationID = "Bite";
	public string	m_SoundID = "GatorSnap";
	public float	m_VolumeBias = 3.0f;
	public float	m_BaseSoundDelay = 0.5f;
	public float	m_MaxDistance = 50;
	public float	m_MinDistance = 25;
	
	// Use this for initialization
	void Start () 
	{
		// With no delay, playback starts here. Update then skips its timer branch, since 0 is not
		// less than m_TimeDelay.
		if(m_TimeDelay <= 0)
		{
			SFXManager.Instance().PlaySFX(m_SoundID ,transform.position, m_BaseSoundDelay, false, m_MinDistance, m_MaxDistance, 0, m_VolumeBias);
			animation.Play(m_AnimationID);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(m_DelayTimer < m_TimeDelay)
		{
			m_DelayTimer += Time.deltaTime;
			if(m_DelayTimer >= m_TimeDelay)
			{
				SFXManager.Instance().PlaySFX(m_SoundID ,transform.position, m_BaseSoundDelay, false, m_MinDistance, m_MaxDistance, 0, m_VolumeBias);
				animation.Play(m_AnimationID, PlayMode.StopAll);
			}
		}
		else
		{
			// The wrapped time drops when the clip loops: with length 1, going from 0.95 to 0.02
			// replays the sound and restarts the clip.
			if(oldAnimTime > animation[m_AnimationID].time % animation[m_AnimationID].length)
			{
				SFXManager.Instance().PlaySFX(m_SoundID ,transform.position, m_BaseSoundDelay, false, m_MinDistance, m_MaxDistance, 0, m_VolumeBias);
				animation.Play(m_AnimationID);
			}
			oldAnimTime = animation[m_AnimationID].time%animation[m_AnimationID].length;
		}
		
	}
}
