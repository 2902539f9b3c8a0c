/*
 * Generic static state machine, one per enum type T. It holds the current state and a list of
 * EventProviders, each bound to one state value. ChangeStateTo stores the new state and invokes
 * the matching providers. GetStateEvent finds or creates a provider, so handlers can subscribe
 * before that state ever occurs. Static fields are per closed generic type, so each T has its own
 * state and list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Statemachine creation class
/// </summary>
public class BaseManager<T> : SingletonMonobehaviour<BaseManager<T>> where T : struct, System.IConvertible
{
	/// <summary>
	/// Holds default(T), the enum's zero value, until the first change.
	/// </summary>
	private static T m_ActiveState;

	public static T activeState
	{
		get { return m_ActiveState; }
	}

	/// <summary>
	/// Change the Current State to another Value
	/// </summary>
	public static void ChangeStateTo(T state)
	{
		m_ActiveState = state;
		Utility.Debug("StateManager<" + typeof(T) + "> Changed to: " + state.ToString(), LogType.Log);
		// Walks backward, so providers appended by a handler during this loop are not visited in
		// this change.
		for (int i = stateChanges.Count - 1; i >= 0; i--)
		{
			if (state.Equals(stateChanges[i].activeState))
			{
				stateChanges[i].callEvent();
			}
		}

	}

	/// <summary>
	/// Get The Eventprovider by the corresponding gamestate
	/// </summary>
	public static EventProvider GetStateEvent(T state)
	{
		foreach (EventProvider temp in stateChanges)
		{
			if (temp.activeState.Equals(state))
			{
				return temp;
			}
		}

		EventProvider newEvent = new EventProvider(state);
		stateChanges.Add(newEvent);
		return newEvent;
	}

	private static List<EventProvider> stateChanges = new List<EventProvider>();

	public class EventProvider
	{
		public T activeState;

		public event GenericDelegate EventStateChange = delegate { };

		public EventProvider(T activeState)
		{
			this.activeState = activeState;
		}

		public EventProvider()
		{

		}

		public void callEvent()
		{
			EventStateChange();
		}

		public void callEventForLatest()
		{
			// Invokes only the most recently added handler; with no subscribers this is the
			// initial empty delegate.
			EventStateChange.GetInvocationList()[EventStateChange.GetInvocationList().Length - 1].DynamicInvoke(new object[] { });
		}
	}

	public static void ActivateLatestEventIfActive(T state)
	{
		// Lets a late subscriber be called at once when its state is already current.
		if (m_ActiveState.Equals(state))
		{
			GetStateEvent(state).callEventForLatest();
		}
	}
}
