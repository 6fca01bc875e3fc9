/*
 * Exercises StateMachine with small State subclasses: Counting tallies its Enter, Update and Exit
 * calls, the classes derived from Initial mark a starting state, and Gate is a Condition whose
 * result is set through its field. Each test builds states, wires transitions by event name on the
 * source state, adds every state to the machine, calls Init with the starting state, then pushes
 * events or calls Update and checks which states are active. Parent links are set with SetParent
 * before the states are added.
 */
using Beldatia.AI;
using Xunit;

namespace Game.Tests
{
	public class StateMachineTests
	{
		/// <summary>
		/// The counters let tests check how many times the machine entered, updated or exited a
		/// state.
		/// </summary>
		class Counting : State
		{
			public int entered, updated, exited;
			public override void Enter() { entered++; }
			public override void Update() { updated++; }
			public override void Exit() { exited++; }
		}

		/// <summary>
		/// First and Child derive from Initial; the parent test expects Child to be entered when
		/// its parent is.
		/// </summary>
		class First : Initial { }
		class Second : Counting { }
		class Parent : Counting { }
		class Child : Initial { }
		class Sibling : State { }

		/// <summary>
		/// A transition guarded by a Gate is taken only while open is true.
		/// </summary>
		class Gate : Condition
		{
			public bool open;
			public override bool checkCondition() { return open; }
		}

		[Fact]
		public void AnEventMovesOnlyTheActiveState()
		{
			var machine = new StateMachine();
			var first = new First();
			var second = new Second();
			first.AddTransition(second, "GO");
			second.AddTransition(first, "BACK");
			machine.AddState(first);
			machine.AddState(second);
			machine.Init(first);

			// BACK is wired only on second, so while first is active the event returns false and
			// nothing moves.
			Assert.False(machine.PushEvent("BACK"));
			Assert.True(machine.IsActiveState(first));
			Assert.True(machine.PushEvent("GO"));
			Assert.True(machine.IsActiveState(second));
			Assert.False(machine.IsActiveState(first));
			// One transition gives exactly one Enter on the target.
			Assert.Equal(1, second.entered);
		}

		[Fact]
		public void AFailingConditionBlocksItsTransition()
		{
			var machine = new StateMachine();
			var first = new First();
			var second = new Second();
			var gate = new Gate();
			gate.SetOwnerState(second);
			first.AddTransition(second, "TAP", gate);
			machine.AddState(first);
			machine.AddState(second);
			machine.Init(first);

			// With the gate closed the event is refused; after opening it the same event moves to
			// second.
			Assert.False(machine.PushEvent("TAP"));
			Assert.True(machine.IsActiveState(first));
			gate.open = true;
			Assert.True(machine.PushEvent("TAP"));
			Assert.True(machine.IsActiveState(second));
		}

		[Fact]
		public void AParentsTransitionsAndUpdateApplyToItsChildren()
		{
			var machine = new StateMachine();
			var parent = new Parent();
			var child = new Child();
			var sibling = new Sibling();
			var outside = new Second();
			child.SetParent(parent);
			sibling.SetParent(parent);
			child.AddTransition(sibling, "NEXT");
			parent.AddTransition(outside, "LEAVE");
			// The parent is added alongside its children and the outside state.
			foreach (var s in new State[] { parent, child, sibling, outside }) machine.AddState(s);
			machine.Init(parent);

			// Entering the parent enters its initial child.
			Assert.True(machine.IsActiveState(child));
			// Both the child and its parent report active at once.
			Assert.True(machine.IsActiveState(parent));
			machine.Update();
			// Update reaches the parent once while its child is the leaf state.
			Assert.Equal(1, parent.updated);
			// Moving between children keeps the parent entered.
			Assert.True(machine.PushEvent("NEXT"));
			// Moving from child to sibling stays inside the parent, so it is neither entered again
			// nor exited.
			Assert.Equal(1, parent.entered);
			Assert.Equal(0, parent.exited);
			// LEAVE is wired on the parent, yet it fires while a child is active, and it exits the
			// parent once.
			Assert.True(machine.PushEvent("LEAVE"));
			Assert.True(machine.IsActiveState(outside));
			Assert.Equal(1, parent.exited);
		}

		[Fact]
		public void AnEventIsFiredUntilTheNextUpdateAndStatesAreFoundByClassName()
		{
			var machine = new StateMachine();
			var first = new First();
			machine.AddState(first);
			machine.AddState(new Second());
			machine.Init(first);

			// The event is pushed with no transition wired; it is still reported as fired until
			// the next Update clears it.
			machine.PushEvent("TAP");
			Assert.True(machine.IsEventFired("TAP"));
			machine.Update();
			Assert.False(machine.IsEventFired("TAP"));
			// Lookup by class name returns the added instance, and an unknown name gives null.
			Assert.Same(first, machine.GetStateByName("First"));
			Assert.IsType<Second>(machine.GetStateByName("Second"));
			Assert.Null(machine.GetStateByName("Missing"));
		}
	}
}
