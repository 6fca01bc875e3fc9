using System.Collections.Generic;
using UnityEngine;

namespace Beldatia.AI
{
	/// <summary>
	/// One state of a brain's machine. A state with a parent runs inside it: the parent's Update and
	/// transitions apply while the child is active.
	/// </summary>
	public class State
	{
		protected MonoBehaviour mOwner;
		protected internal StateMachine m_state_machine;
		// When the state was entered, in Time.timeSinceLevelLoad.
		protected internal float mStartTime;

		private State parent_;
		internal readonly List<Transition> transitions = new List<Transition>();

		public void SetOwner(MonoBehaviour owner)
		{
			mOwner = owner;
		}

		public MonoBehaviour GetOwner()
		{
			return mOwner;
		}

		public void SetParent(State parent)
		{
			parent_ = parent;
		}

		public State GetParent()
		{
			return parent_;
		}

		public void AddTransition(State target, string eventName, Condition condition = null)
		{
			transitions.Add(new Transition(target, eventName, condition));
		}

		public void PushEvent(string eventName)
		{
			m_state_machine.PushEvent(eventName);
		}

		public virtual void Enter()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Exit()
		{
		}
	}

	/// <summary>
	/// The state a machine starts in, or the child a parent state enters first.
	/// </summary>
	public class Initial : State
	{
	}

	internal class Transition
	{
		public readonly State target;
		public readonly string eventName;
		public readonly Condition condition;

		public Transition(State target, string eventName, Condition condition)
		{
			this.target = target;
			this.eventName = eventName;
			this.condition = condition;
		}
	}
}
