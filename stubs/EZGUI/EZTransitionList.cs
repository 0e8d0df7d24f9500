// Replacement for the sprite/GUI kit's EZTransitionList: the transitions of a panel.
public class EZTransitionList
{
	public EZTransition[] list;

	public EZTransitionList(EZTransition[] list)
	{
		this.list = list;
	}

	internal EZTransitionList Copy()
	{
		EZTransition[] copy = new EZTransition[list.Length];
		for (int i = 0; i < list.Length; ++i)
		{
			copy[i] = list[i].Copy();
		}
		return new EZTransitionList(copy);
	}
}
