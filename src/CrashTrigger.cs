using UnityEngine;

public class CrashTrigger : MonoBehaviour
{
	/// <summary>
	/// Stays true once set and is passed to StartFaceGrind on the obstacle hit.
	/// </summary>
	bool m_HasHitWater;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Water"))
		{
			m_HasHitWater = true;
		}
		if(other.gameObject.layer == LayerMask.NameToLayer("FallToDeath"))
		{
			GameManager.Instance().GetPlayerReference().FallToDeath();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		//is the other object an obstacle?
		if((collision.gameObject.layer == 11))		//layer is probably an obstacle which has a strict collision with the player
		{
			// A Splash-tagged obstacle also counts as water.
			if(collision.gameObject.tag == "Splash")
			{
				m_HasHitWater = true;
			}
			GameManager.Instance().GetPlayerReference().StartFaceGrind(m_HasHitWater);

			enabled = false;
		}
	}
}
