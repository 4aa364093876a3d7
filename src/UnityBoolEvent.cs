/*
 * Concrete UnityEvent that carries one bool argument and can be used as a plain non-generic type.
 */
using UnityEngine.Events;

public class UnityBoolEvent : UnityEvent<bool>
{
}
