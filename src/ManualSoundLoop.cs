/*
 * Replays a one-shot pooled sound at this position every m_LoopTime seconds of unpaused time,
 * after a first play in Start, and stops the latest copy when disabled or destroyed.
 */
using UnityEngine;

public class ManualSoundLoop : MonoBehaviour
{
	private AudioSource m_AudioSource;
	public float m_Delay;
	private float m_Timer;
	public string m_CalloutID = "NULL";
	public float m_CloseDistance = 50;
	public float m_FarDistance = 100;
	public float m_VolumeMultiplier = 1.0f;

	public float m_LoopTime = 5.0f;

	void Start()
	{
		m_AudioSource = SFXManager.Instance().PlaySFX(m_CalloutID, this.transform.position, m_Delay, false, m_CloseDistance, m_FarDistance,0, m_VolumeMultiplier);
	}

	void Update()
	{
		if(!GameManager.Instance().IsPaused())
		{
			m_Timer += Time.deltaTime;

			// Resetting to zero drops the overshoot: with m_LoopTime 5 and 0.3-second frames, each
			// replay comes after about 5.1 seconds.
			if(m_Timer > m_LoopTime)
			{
				m_Timer = 0;
				// Only the newest source is kept, so an earlier copy still playing is not stopped
				// here.
				m_AudioSource = SFXManager.Instance().PlaySFX(m_CalloutID, this.transform.position, m_Delay, false, m_CloseDistance, m_FarDistance,0, m_VolumeMultiplier);
			}
		}
	}

	void OnDisable()
	{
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
