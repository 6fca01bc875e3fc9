using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Beldatia.AI
{
	/// <summary>
	/// Runs one active state, with its parents. An event moves the machine along the first matching
	/// transition of the active state or of a parent; IsEventFired tells a state's Update which events
	/// were pushed since the last Update.
	/// </summary>
	public class StateMachine
	{
		private readonly List<State> states = new List<State>();
		private readonly HashSet<string> firedEvents = new HashSet<string>();
		private State activeState;

		public void AddState(State state)
		{
			states.Add(state);
			state.m_state_machine = this;
		}

		public void Init(State state)
		{
			activeState = null;
			EnterTo(state, new List<State>());
		}

		public void Update()
		{
			var seen = new List<string>(firedEvents);
			var leaf = activeState;
			// Outermost parent first, then down to the active state, unless a transition moves the
			// machine on the way.
			foreach (State state in Chain(leaf).Reverse())
			{
				if (activeState != leaf)
					break;
				state.Update();
			}
			firedEvents.ExceptWith(seen);
		}

		/// <summary>
		/// True when a transition took the event.
		/// </summary>
		public bool PushEvent(string eventName)
		{
			firedEvents.Add(eventName);
			foreach (State state in Chain(activeState))
			{
				foreach (Transition transition in state.transitions)
				{
					if (transition.eventName == eventName && (transition.condition == null || transition.condition.checkCondition()))
					{
						ChangeState(transition.target);
						return true;
					}
				}
			}
			return false;
		}

		public bool IsEventFired(string eventName)
		{
			return firedEvents.Contains(eventName);
		}

		public State GetStateByName(string name)
		{
			return states.FirstOrDefault(s => s.GetType().Name == name);
		}

		/// <summary>
		/// A parent counts as active while one of its children is.
		/// </summary>
		public bool IsActiveState(State state)
		{
			return state != null && Chain(activeState).Contains(state);
		}

		// The state and its parents, innermost first.
		private static IEnumerable<State> Chain(State state)
		{
			for (State s = state; s != null; s = s.GetParent())
				yield return s;
		}

		private void ChangeState(State target)
		{
			// The parents that the target shares with the active state stay entered.
			var kept = Chain(target.GetParent()).Where(s => Chain(activeState).Contains(s)).ToList();
			foreach (State state in Chain(activeState).TakeWhile(s => !kept.Contains(s)).ToList())
				state.Exit();
			activeState = kept.FirstOrDefault();
			EnterTo(target, kept);
		}

		// Enters the target's parents below the kept ones, the target, then its first children.
		private void EnterTo(State target, List<State> kept)
		{
			var path = Chain(target).TakeWhile(s => !kept.Contains(s)).Reverse().ToList();
			for (State child = InitialChild(target); child != null; child = InitialChild(child))
				path.Add(child);
			foreach (State state in path)
			{
				activeState = state;
				state.mStartTime = Time.timeSinceLevelLoad;
				state.Enter();
				// A transition taken during Enter has moved the machine on.
				if (activeState != state)
					return;
			}
		}

		private State InitialChild(State parent)
		{
			return states.FirstOrDefault(s => s.GetParent() == parent && s is Initial);
		}
	}
}
