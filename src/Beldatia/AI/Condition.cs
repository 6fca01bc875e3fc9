namespace Beldatia.AI
{
	/// <summary>
	/// A guard on a transition: the transition is taken only when checkCondition holds.
	/// </summary>
	public class Condition
	{
		private State ownerState_;

		public void SetOwnerState(State ownerState)
		{
			ownerState_ = ownerState;
		}

		public State GetOwnerState()
		{
			return ownerState_;
		}

		public virtual bool checkCondition()
		{
			return true;
		}
	}
}
