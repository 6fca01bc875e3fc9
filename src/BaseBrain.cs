using UnityEngine;
using Beldatia.AI;

/// <summary>
/// A MonoBehaviour driven by a state machine; animation events reach it through PushEvent.
/// </summary>
public class BaseBrain : MonoBehaviour
{
	protected StateMachine m_stateMachine;

	protected void Start()
	{
		m_stateMachine = new StateMachine();
	}

	protected void Update()
	{
		m_stateMachine.Update();
	}

	public void PushEvent(string _Event)
	{
		m_stateMachine.PushEvent(_Event);
	}
}
