/*
 * Staggers animations by freezing every state for a randomized delay, then resuming them at normal
 * speed.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class LoopingOffset : MonoBehaviour {
	
	public float m_SecondsOfOffset = 1.0f;
	public float m_LongestRandomness = 0.5f;
	public float m_ShortestRandomness = -0.5f;
	
	float m_Delay = 0.0f;
	float m_Timer = 0.0f;
	
	// Use this for initialization
	void Start () {
	
		// With the defaults, the delay is 1 + a random value in [-0.5, 0.5], so 0.5 to 1.5 s.
		m_Delay = m_SecondsOfOffset + Random.Range(m_ShortestRandomness, m_LongestRandomness);
		if(m_Delay > 0)
		{
			foreach(AnimationState anim in animation)
			{
				anim.speed = 0;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		// The timer does not advance while the game is paused.
		if(!GameManager.Instance().IsPaused() && m_Timer < m_Delay)
		{
			m_Timer += Time.deltaTime;
			if(m_Timer >= m_Delay)
			{
				foreach(AnimationState anim in animation)
				{
					anim.speed = 1;
				}
			}
		}
	}
}
