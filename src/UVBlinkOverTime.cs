/*
 * Makes a mesh blink by shifting its UVs. After a random wait around time, it adds offset to every
 * UV, and after a shorter random span around time2 it subtracts the offset again, over and over.
 * timer counts the wait and timer2 counts the blink. The component is waiting whenever timer2 is
 * at least maxTime2, and since both start at zero, it waits first.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class UVBlinkOverTime : MonoBehaviour
{
	public float time = 2.5f, randomness = 1.0f; //normal controls
	public Vector2 offset = Vector2.zero; //mostly for the eyes
	public float time2 = 0.15f, randomness2 = 0.05f; //second lookup controls

	private Mesh meshObject;
	private Vector2[] newUVs;
	private float timer, maxTime;
	private float timer2, maxTime2;

	// Use this for initialization
	void Start()
	{
		// With time 2.5 and randomness 1, the wait lies between 1.5 and 3.5 seconds.
		maxTime = time + Random.Range(-randomness, randomness);

		meshObject = GetComponent<MeshFilter>().mesh;
		newUVs = new Vector2[meshObject.uv.Length];

		for(int i = 0; i < newUVs.Length; ++i)
		{
			newUVs[i] = meshObject.uv[i];
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(GameManager.Instance().IsPaused()) { return; }

		if(timer2 >= maxTime2)
		{
			timer += Time.deltaTime;
			if(timer >= maxTime)
			{
				maxTime2 = time2 + Random.Range(-randomness2, randomness2);
				// Resetting timer2 below maxTime2 switches to the blink phase from the next frame.
				timer2 = 0.0f;

				for (int i = 0; i < meshObject.uv.Length; ++i)
				{
					newUVs[i] += offset;
				}
				meshObject.uv = newUVs;
			}
		}
		else
		{
			timer2 += Time.deltaTime;
			if(timer2 >= maxTime2)
			{
				timer = 0.0f;
				maxTime = time + Random.Range(-randomness, randomness);

				for(int i = 0; i < meshObject.uv.Length; ++i)
				{
					newUVs[i] -= offset;
				}
				meshObject.uv = newUVs;
			}
		}
	}
}
