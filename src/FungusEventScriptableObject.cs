/*
 * An asset whose RaiseEvent sends a FungusEventRaised event carrying this asset through Fungus's
 * event dispatcher.
 */
using UnityEngine;

[CreateAssetMenu]
public class FungusEventScriptableObject : ScriptableObject
{
    public void RaiseEvent()
    {
        Fungus.FungusManager.Instance.EventDispatcher.Raise(new Fungus.FungusEventRaised.Event(this));
    }
}
