/*
 * Starts one looping pooled sound at this object's position and stops it when the object is
 * disabled or destroyed.
 */
using UnityEngine;

public class LoopingSound : MonoBehaviour
{
	private AudioSource m_AudioSource;
	public float m_Delay;
	public string m_CalloutID = "NULL";
	public float m_CloseDistance = 50;
	public float m_FarDistance = 100;
	public float m_VolumeMultiplier = 1.0f;

	void Start()
	{
		m_AudioSource = SFXManager.Instance().PlaySFX(m_CalloutID, this.transform.position, m_Delay, true, m_CloseDistance, m_FarDistance,0, m_VolumeMultiplier);
	}

	void OnDisable()
	{
		// The source is null when the callout ID is unknown or every pooled source is busy.
		if(m_AudioSource != null && m_AudioSource.isPlaying)
		{
			m_AudioSource.Stop();
		}
	}

	void OnDestroy()
	{
		if(m_AudioSource != null && m_AudioSource.isPlaying)
		{
			m_AudioSource.Stop();
		}
	}
}
