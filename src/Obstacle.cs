/*
 * Holds an obstacle's break force, score value and bounce velocity.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public int mForceToBreak;
	public int mPointsForDestruction;
	public Vector3 mBounceVelocity = Vector3.zero;
}
