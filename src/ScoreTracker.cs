using UnityEngine;

/// <summary>
/// The HUD text showing the current score. It sits on the SpriteText's object, and GameManager
/// calls ScoreChanged on every score change.
/// </summary>
public class ScoreTracker : MonoBehaviour
{
	static ScoreTracker s_Instance = null;

	SpriteText m_ScoreText;

	void Awake()
	{
		s_Instance = this;
		m_ScoreText = GetComponent<SpriteText>();
	}

	void Start()
	{
		ScoreChanged();
	}

	/// <summary>
	/// Does nothing while no score text is in the scene, e.g. in the front end.
	/// </summary>
	public static void ScoreChanged()
	{
		if ( s_Instance == null )
		{
			return;
		}

		s_Instance.m_ScoreText.Text = GameManager.Instance().GetScore().ToString();
	}
}
