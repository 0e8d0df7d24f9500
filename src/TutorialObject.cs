/*
 * One tutorial step. Activate brings in its panels and plays its animations, Update restarts them
 * while it is active, and Deactivate reverses this. NextTutorial fires the registered callback to
 * let the owner advance.
 */
using UnityEngine;

public class TutorialObject : MonoBehaviour
{
    public delegate void NextTutorialDelegate();

    private bool m_Active = false;
    public UIPanel m_Panel;
    public UIPanel m_BackgroundPanel;
    public Animation m_ShownAnim;
    public Animation m_FingerAnim;

    private NextTutorialDelegate m_NextTutorialDel;

    public void AddNextTutorialDelegate(NextTutorialDelegate del)
    {
        // Multicast: registering the same method twice makes it run twice per advance.
        m_NextTutorialDel += del;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_Active)
        {
            // Restarting finished clips keeps them looping for as long as the step is shown.
            if (m_FingerAnim != null && !m_FingerAnim.isPlaying)
            {
                m_FingerAnim.Play();
            }
            if (!m_ShownAnim.isPlaying)
            {
                m_ShownAnim.Play();
            }
        }
	}

    public void Activate()
    {
        // Both panels are optional; the shown animation is always played.
        if (m_Panel != null)
        {
            m_Panel.BringIn();
        }
        if (m_BackgroundPanel != null)
        {
            m_BackgroundPanel.BringIn();
        }
        
        m_ShownAnim.Play();
        if (m_FingerAnim != null)
        {
            m_FingerAnim.Play();
        }
        m_Active = true;
    }

    public void Deactivate()
    {
        if (m_Panel != null)
        {
            m_Panel.Dismiss();
        }
        if (m_BackgroundPanel != null)
        {
            m_BackgroundPanel.Dismiss();
        }
        
        m_ShownAnim.Stop();
        if (m_FingerAnim != null)
        {
            m_FingerAnim.Stop();
        }
        m_Active = false;
    }

    private void NextTutorial()
    {
        // Runs every registered callback in order.
        m_NextTutorialDel.Invoke();
    }
}
