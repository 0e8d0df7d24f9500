using UnityEngine;

/// <summary>
/// Carries only the swipe direction the rider must make inside this trigger (the GestureTrigger
/// layer).
/// </summary>
public class GestureTrigger : MonoBehaviour
{
	public eTrickDir mGesture = eTrickDir.E;

	public eTrickDir GetGesture()
	{
		return mGesture;
	}
}
