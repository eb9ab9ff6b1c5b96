/*
 * Wraps a UnityEvent in a serializable class whose Signal invokes it when it is assigned.
 */
using UnityEngine.Events;

[System.Serializable]
public class Signaler
{
    public UnityEvent uEvent;

    public void Signal()
    {
        uEvent?.Invoke();
    }
}
