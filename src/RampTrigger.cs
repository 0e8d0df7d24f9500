/*
 * Carries only a public mMaxRampVelocity vector; Start and Update are empty.
 */
using UnityEngine;

public class RampTrigger : MonoBehaviour
{
	public Vector3 mMaxRampVelocity;

	void Start()
	{

	}

	void Update()
	{

	}
}
