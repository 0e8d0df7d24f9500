/*
 * Holds a reference to a UIPanel; Start and Update do nothing.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public UIPanel m_TutorialPanel;

	void Start()
	{

	}

	void Update()
	{

	}
}
