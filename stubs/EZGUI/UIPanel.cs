// Replacement for the sprite/GUI kit's UIPanel: a panel with the four show-mode transitions.
public class UIPanel : UIPanelBase
{
	public EZTransitionList transitions = new EZTransitionList(new EZTransition[]
	{
		new EZTransition("Bring In Forward"),
		new EZTransition("Bring In Back"),
		new EZTransition("Dismiss Forward"),
		new EZTransition("Dismiss Back")
	});

	public override EZTransitionList Transitions
	{
		get { return transitions; }
	}

	// Instantiate copies plain data by reference: each panel takes its own transitions.
	void Awake()
	{
		transitions = transitions.Copy();
	}
}
