/*
 * Shifts a mesh's UVs by offset while one of the listed animations on animBase is inside its
 * start-to-end window, and shifts them back afterwards. Update records the playing listed
 * animation in currAnim, with -1 meaning none. It adds the offset once on entering the window and
 * removes it on leaving the window, when the animation stops, or on destroy. hasOffset keeps each
 * addition paired with one subtraction.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class SwapUVBasedOnAnim : MonoBehaviour
{
	public Animation animBase;
	public string[] animName;

	/// <summary>
	/// Times within one loop of the clip, matched to animName by index.
	/// </summary>
	public float[] animFrameStart;
	public float[] animFrameEnd;

	public Vector2 offset = Vector2.zero;

	private bool hasOffset;
	private Mesh meshObject;
	private Vector2[] newUVs;
	private int currAnim = -1;

	void Start()
	{
		if(GetComponent<SkinnedMeshRenderer>())
		{
			// With a skinned renderer the shared mesh is edited, so the change reaches every
			// object using that mesh.
			meshObject = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		else
		{
			meshObject = GetComponent<MeshFilter>().mesh;
		}
		// A working copy of the UVs; the offset is applied to it and the whole array is written
		// back.
		newUVs = new Vector2[meshObject.uv.Length];

		for(int i = 0; i < newUVs.Length; ++i)
		{
			newUVs[i] = meshObject.uv[i];
		}
	}

	void OnDestroy()
	{
		if(hasOffset)
		{
			for(int i = 0; i < meshObject.uv.Length; ++i)
			{
				newUVs[i] -= offset;
			}
			meshObject.uv = newUVs;

			hasOffset = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(GameManager.Instance().IsPaused()) { return; }

		if(currAnim == -1)
		{
			if(animBase.isPlaying)
			{
				for(int i = 0; i < animName.Length; ++i)
				{
					if(animBase.IsPlaying(animName[i]))
					{
						currAnim = i;
						break;
					}
				}
			}
		}
		else if(!animBase.IsPlaying(animName[currAnim]))
		{
			currAnim = -1;
			if(hasOffset)
			{
				for(int i = 0; i < meshObject.uv.Length; ++i)
				{
					newUVs[i] -= offset;
				}
				meshObject.uv = newUVs;

				hasOffset = false;
			}
		}
		else
		{
			// Wraps the time into one loop: with length 2 and time 5.5, currTime is 1.5.
			float currTime = (animBase[animName[currAnim]].time % animBase[animName[currAnim]].length);

			// The bounds are strict, so with start 0.5 and end 1.0 the offset applies at 0.6 but
			// not at exactly 0.5.
			if (!hasOffset && (currTime < (animFrameEnd[currAnim])) && (currTime > (animFrameStart[currAnim])))
			{
				hasOffset = true;
				for (int i = 0; i < meshObject.uv.Length; ++i)
				{
					newUVs[i] += offset;
				}
				meshObject.uv = newUVs;
			}
			else if(hasOffset && currTime >= animFrameEnd[currAnim])
			{
				hasOffset = false;
				for(int i = 0; i < meshObject.uv.Length; ++i)
				{
					newUVs[i] -= offset;
				}
				meshObject.uv = newUVs;
			}
		}
	}
}
