using UnityEngine;

public class BackgroundSetCamera : MonoBehaviour
{
	private static Camera mTarget;
	// Use this for initialization
	void Start()
	{
		// The camera is cached statically, so Find runs only once for all background sprites.
		if(mTarget == null)
		{
			mTarget = GameObject.Find("CAM_Background").camera;
		}

		GetComponent<PackedSprite>().SetCamera(mTarget);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
