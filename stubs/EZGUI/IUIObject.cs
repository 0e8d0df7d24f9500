// Replacement for the sprite/GUI kit's IUIObject and EZValueChangedDelegate: a control as the list and the value-changed delegates see it.
using UnityEngine;

public interface IUIObject
{
	Transform transform { get; }
}

public delegate void EZValueChangedDelegate(IUIObject obj);
