using UnityEngine;

public class ForegroundSetCamera : MonoBehaviour
{
	private static Camera mTarget;
	// Use this for initialization
	void Awake()
	{
		// A destroyed camera compares equal to null, so a later scene finds its own camera again.
		if(mTarget == null)
		{
			mTarget = GameObject.Find("CAM_Foreground").camera;
		}

		GetComponent<PackedSprite>().SetCamera(mTarget);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
