/*
 * Routes Unity EventSystem events into overridable methods. Awake finds or adds an EventTrigger on
 * the same object and empties its entry list. A subclass then activates event types; each adds one
 * entry whose callback calls the matching virtual handler, with at most one entry per type.
 * RemoveTrigger detaches a handler, and OnDestroy runs the subclass Destroy hook, strips every
 * listener and clears the list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public abstract class TouchTrigger : MonoBehaviour
{	
	/// <summary>
	/// Every add and remove goes through this component's triggers list; the null checks cover
	/// calls made before Awake has assigned it.
	/// </summary>
	private EventTrigger trigger;
	/// <summary>
	/// Cleanup hook for subclasses, run from OnDestroy while the handlers are still attached.
	/// </summary>
	protected virtual void Destroy ()
	{
	}

    /// <summary>
    /// Runs at the end of Awake, once the EventTrigger and its empty list exist, so a subclass can
    /// activate its event types here.
    /// </summary>
    protected virtual void OnAwake()
    {

    }
	
	/// <summary>
	/// The subclass hook runs first, then listeners are detached and the list emptied, so the
	/// EventTrigger keeps no callbacks into this destroyed object.
	/// </summary>
	void OnDestroy ()
	{
		Destroy ();
        RemoveAllTriggers();
		trigger.triggers.Clear ();
		trigger = null;
	}


	/// <summary>
	/// Detaches this object's handler from each entry of the given type but leaves the entry in the
	/// list, so a later ActiveTrigger for that type finds the entry and adds nothing, and the
	/// handler stays detached.
	/// </summary>
	protected void RemoveTrigger (EventTriggerType type)
	{
		if (trigger == null) {
			return;
		}
		int count = trigger.triggers.Count;
		for (int i = 0; i < count; i++) {
			EventTrigger.Entry entr = trigger.triggers [i];
			if (entr.eventID == type) {
				switch (type) {
				case EventTriggerType.PointerEnter:
					entr.callback.RemoveListener (OnEnter);
					break;
				case EventTriggerType.PointerDown:
					entr.callback.RemoveListener (OnDown);
					break;
				case EventTriggerType.PointerUp:
					entr.callback.RemoveListener (OnUp);
					break;
				case EventTriggerType.PointerClick:
					entr.callback.RemoveListener (OnClick);
					break;
				case EventTriggerType.PointerExit:
					entr.callback.RemoveListener (OnExit);
					break;
				case EventTriggerType.BeginDrag:
					entr.callback.RemoveListener (OnBeginDrag);
					break;
				case EventTriggerType.Drag:
					entr.callback.RemoveListener (OnDrag);
					break;
				case EventTriggerType.EndDrag:
					entr.callback.RemoveListener (OnEndDrag);
					break;
				case EventTriggerType.Drop:
					entr.callback.RemoveListener (OnDrop);
					break;
				case EventTriggerType.InitializePotentialDrag:
					entr.callback.RemoveListener (OnInitializePotentialDrag);
					break;
				case EventTriggerType.Scroll:
					entr.callback.RemoveListener (OnScroll);
					break;
				case EventTriggerType.UpdateSelected:
					entr.callback.RemoveListener (OnUpdateSelected);
					break;
				case EventTriggerType.Select:
					entr.callback.RemoveListener (OnSelect);
					break;
				case EventTriggerType.Deselect:
					entr.callback.RemoveListener (OnDeselect);
					break;
				case EventTriggerType.Cancel:
					entr.callback.RemoveListener (OnCancel);
					break;
				case EventTriggerType.Move:
					entr.callback.RemoveListener (OnMove);
					break;
				case EventTriggerType.Submit:
					entr.callback.RemoveListener (OnSubmit);
					break;
				}
			}
		}
	}

    /// <summary>
    /// Removes every listener from every entry, including listeners not added by this class; the
    /// entries themselves stay in the list.
    /// </summary>
    protected void RemoveAllTriggers()
    {
        if (trigger == null)
        {
            return;
        }
        int count = trigger.triggers.Count;
        for (int i = 0; i < count; i++)
        {
            EventTrigger.Entry entr = trigger.triggers[i];
            entr.callback.RemoveAllListeners();
        }
    }

	void Awake ()
	{
		trigger = GetComponent<EventTrigger> ();
		if (trigger == null) {
			trigger = gameObject.AddComponent<EventTrigger> ();
		}
		// A fresh list drops any entries already set up on an existing EventTrigger in the
		// Inspector, so only types activated through this class fire.
		trigger.triggers = new List<EventTrigger.Entry> ();
        OnAwake();
	}
	
	
	/// <summary>
	/// Activates only the five pointer events: down, up, enter, click and exit.
	/// </summary>
	public void ActiveTouchTrigger ()
	{
		AddEnterTrigger (EventTriggerType.PointerDown);
		AddEnterTrigger (EventTriggerType.PointerUp);
		AddEnterTrigger (EventTriggerType.PointerEnter);
		AddEnterTrigger (EventTriggerType.PointerClick);
		AddEnterTrigger (EventTriggerType.PointerExit);
	}
	
	protected void ActiveTrigger (EventTriggerType type)
	{
		AddEnterTrigger (type);
	}

   

    /// <summary>
    /// Activates all seventeen event types; duplicates are skipped by AddEnterTrigger, so calling
    /// this after ActiveTouchTrigger adds only the remaining twelve.
    /// </summary>
    protected void ActiveAllTriggers() 
    {
        EventTriggerType[] types = new EventTriggerType[] {
            EventTriggerType.PointerEnter,
    	    EventTriggerType.PointerDown,
     	    EventTriggerType.PointerUp,
		    EventTriggerType.PointerClick,
     	    EventTriggerType.PointerExit,
            EventTriggerType.Move,
            EventTriggerType.BeginDrag,
            EventTriggerType.Drag,
            EventTriggerType.EndDrag,
            EventTriggerType.Drop,
            EventTriggerType.InitializePotentialDrag,
            EventTriggerType.Scroll,
            EventTriggerType.UpdateSelected,
            EventTriggerType.Select,
            EventTriggerType.Deselect,
            EventTriggerType.Cancel,
            EventTriggerType.Submit,
        };

        int len = types.Length;
        for (int i = 0; i < len; i++)
        {
            AddEnterTrigger(types[i]);
        }

    }
	
	
	/// <summary>
	/// Adds one entry for the type unless one already exists; for example, calling it twice with
	/// PointerClick leaves a single entry, so OnClick fires once per click.
	/// </summary>
	private void AddEnterTrigger (EventTriggerType type)
	{
		if (trigger == null) {
			return;
		}
		int count = trigger.triggers.Count;
		for (int i = 0; i < count; i++) {
			EventTrigger.Entry entr = trigger.triggers [i];
			if (entr.eventID == type) {
				return;
			}
		}
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = type;
		entry.callback = new EventTrigger.TriggerEvent ();
		
		UnityEngine.Events.UnityAction<BaseEventData> callbak = null;
		// Binds each type to its virtual handler, so a subclass override is what runs.
		switch (type) {
		case EventTriggerType.PointerEnter:
			callbak = OnEnter;
			break;
		case EventTriggerType.PointerDown:
			callbak = OnDown;
			break;
		case EventTriggerType.PointerUp:
			callbak = OnUp;
			break;
		case EventTriggerType.PointerClick:
			callbak = OnClick;
			break;
		case EventTriggerType.PointerExit:
			callbak = OnExit;
			break;
		case EventTriggerType.BeginDrag:
			callbak = OnBeginDrag;
			break;
		case EventTriggerType.Drag:
			callbak = OnDrag;
			break;
		case EventTriggerType.EndDrag:
			callbak = OnEndDrag;
			break;
		case EventTriggerType.Drop:
			callbak = OnDrop;
			break;
		case EventTriggerType.InitializePotentialDrag:
			callbak = OnInitializePotentialDrag;
			break;
		case EventTriggerType.Scroll:
			callbak = OnScroll;
			break;
		case EventTriggerType.UpdateSelected:
			callbak = OnUpdateSelected;
			break;
		case EventTriggerType.Select:
			callbak = OnSelect;
			break;
		case EventTriggerType.Deselect:
			callbak = OnDeselect;
			break;
		case EventTriggerType.Cancel:
			callbak = OnCancel;
			break;
		case EventTriggerType.Move:
			callbak = OnMove;
			break;
		case EventTriggerType.Submit:
			callbak = OnSubmit;
			break;
		}
		// A type with no case in the switch leaves callbak null and adds no entry.
		if (callbak != null) {
			entry.callback.AddListener (callbak);
			trigger.triggers.Add (entry);
		}
	}
	
	/// <summary>
	/// Empty default handlers; a subclass overrides the ones it needs, and each is called only
	/// after its event type has been activated.
	/// </summary>
	protected virtual void OnInitializePotentialDrag (BaseEventData data)
	{
	}

	protected virtual void OnDrop (BaseEventData data)
    {

	}

	protected virtual void OnDrag (BaseEventData data)
    {

	}

	protected virtual void OnClick (BaseEventData data)
    {

	}
	
	protected virtual void OnEnter (BaseEventData data)
    {

	}

	protected virtual void OnDown (BaseEventData data)
    {

	}

	protected virtual void OnUp (BaseEventData data)
    {

	}

	protected virtual void OnExit (BaseEventData data)
    {

	}

	protected virtual void OnBeginDrag (BaseEventData data)
    {

	}

	protected virtual void OnEndDrag (BaseEventData data)
    {

	}

	protected virtual void OnScroll (BaseEventData data)
    {

	}

	protected virtual void OnUpdateSelected (BaseEventData data)
    {

	}

	protected virtual void OnSelect (BaseEventData data)
    {

	}

	protected virtual void OnDeselect (BaseEventData data)
    {

	}

	protected virtual void OnCancel (BaseEventData data)
    {

	}

	protected virtual void OnSubmit (BaseEventData data)
    {

	}

    protected virtual void OnMove(BaseEventData data)
    {

    }
}
