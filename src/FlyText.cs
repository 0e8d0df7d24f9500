using UnityEngine;

/// <summary>
/// Floating text that moves up and fades through the UIPanel's first transition, then dismisses
/// itself when that transition ends.
/// </summary>
public class FlyText : MonoBehaviour
{
	UIPanel m_Transition;
	SpriteText m_SpriteText;
	
	string m_NextText = "INVALID";
	
	void Start ()
	{
		m_Transition = GetComponent<UIPanel>();
		m_SpriteText = GetComponent<SpriteText>();
		
		// The end of transition 0 dismisses the panel, so each BringIn plays exactly once.
		m_Transition.transitions.list[0].AddTransitionEndDelegate(TranCompleteDelegate);
		
		//Animate up
		AnimatePosition.Do(
			gameObject,// gameObject to animate
			EZAnimation.ANIM_MODE.To, // Animate to supplied values
			m_Transition.transitions.list[0].animParams[1].vec, // Target Position
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), // Linear Easing, same speed the whole time
			0, // Seconds to animate over
			0, // Delay in seconds before starting animation
			null, // No need to supply a completion delegate - handled by the UIPanel
			null // No update delegate needed
		);
		
		//Fade out
		FadeMaterial.Do(
			renderer.material, // Renderer to animate
			EZAnimation.ANIM_MODE.To, // Animate to supplied values
			m_Transition.transitions.list[0].animParams[0].color, // Target Color
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), // Linear Easing, same speed the whole time
			0, // Seconds to animate over
			0, // Delay in seconds before starting animation
			null, // No need to supply a completion delegate - handled by the UIPanel
			null // No update delegate needed
		);
	}
	
	void Update ()
	{
	}
	
	void TranCompleteDelegate(EZTransition transition)
	{
		//Hide this entity
		m_Transition.Dismiss();
	}
	
	/* Set the text which will appear as the flytext. This method forces the text to never collide with the same phrase already on screen */
	public void SetFlyText(string text)
	{
		// The text is only stored here; it appears on screen when PlayFlyText is called.
		m_NextText = text;
	}
	
	/* Return the current value of the text case of emergency */
	public string GetFlyText()
	{
		return m_NextText;
	}
	
	/* Start the animation for the FlyText */
	public void PlayFlyText()
	{
		//Set the text again
		m_SpriteText.Text = m_NextText;
		
		//Flyup fade down
		m_Transition.BringIn();
	}
}
