/*
 * Get returns the object's first listener and adds one only if there is none, so repeated calls
 * share it; onEnter and onExit are called with this object and skipped while null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the pointer entering and leaving this object on to onEnter and onExit.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
	public delegate void VoidDelegate(GameObject go);
	/// <summary>
	/// Assigning with = replaces callbacks set earlier through Get, while += adds to them.
	/// </summary>
	public VoidDelegate onEnter;
	public VoidDelegate onExit;
	
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if(listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(onEnter != null)
		{
			onEnter(gameObject);
		}
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		if(onExit != null)
		{
			onExit(gameObject);
		}
	}
}
