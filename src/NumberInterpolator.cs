using UnityEngine;

/// <summary>
/// Counts the number shown by the SpriteText on this object from one value to another over
/// m_InterpTime seconds.
/// </summary>
public class NumberInterpolator : MonoBehaviour
{
	/// <summary>
	/// Numeric format for the shown number, e.g. "000000" pads to six digits. Empty shows the
	/// plain number.
	/// </summary>
	public string StringCode = string.Empty;

	public float m_InterpTime = 1.0f;

	SpriteText m_Text;

	int m_From;
	int m_To;
	float m_Timer;
	bool m_IsCounting = false;

	/// <summary>
	/// Shows from at once, then counts up or down to to. Equal values just show the number.
	/// </summary>
	public void InterpToNum( int from, int to )
	{
		m_From = from;
		m_To = to;
		m_Timer = 0;
		m_IsCounting = ( from != to );

		ShowNumber( from );
	}

	void Update()
	{
		if ( !m_IsCounting )
		{
			return;
		}

		m_Timer += Time.deltaTime;

		if ( m_Timer >= m_InterpTime )
		{
			m_IsCounting = false;
			ShowNumber( m_To );
		}
		else
		{
			ShowNumber( m_From + (int)( ( m_To - m_From ) * ( m_Timer / m_InterpTime ) ) );
		}
	}

	void ShowNumber( int number )
	{
		// Fetched here rather than in Awake, as the text may be set while its panel is still
		// inactive.
		if ( m_Text == null )
		{
			m_Text = GetComponent<SpriteText>();
		}

		m_Text.Text = number.ToString( StringCode );
	}
}
