/*
 * Exercises the state machine and the string-keyed event system after the hosted game has booted.
 * The test reaches the machine through GameManager's private fsm field by reflection, so renaming
 * that field breaks it.
 */
using System.IO;
using System.Reflection;
using Xunit;

public class CoreRulesTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-core-" + Path.GetRandomFileName());

	[Fact]
	public void FsmFollowsOnlyTheTransitionsGameManagerAdded()
	{
		HostGame.Start(NewDir());
		var fsm = (FSMSystem)typeof(GameManager).GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.GetInstance());
		FSMState menu = MenuStateManager.instance.GetState();

		// The menu state was given no edit-play transition, so this request leaves the current
		// state unchanged.
		fsm.PerformTransition(Transition.EditPlayTransition);
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);

		// The test expects a second entry for an existing transition to be ignored and
		// NullTransition never to be stored, so the lookups return the first target and
		// NullStateID.
		menu.AddTransition(Transition.PlayTransition, StateID.EditLevelStateID);
		menu.AddTransition(Transition.NullTransition, StateID.PlayStateID);
		Assert.Equal(StateID.PlayStateID, menu.GetOutputState(Transition.PlayTransition));
		Assert.Equal(StateID.NullStateID, menu.GetOutputState(Transition.NullTransition));

		HostGame.Exec("call GameManager.Edit");
		Assert.Equal(StateID.EditLevelStateID, GameManager.CurrentStateID);
		HostGame.Exec("wait 1");
		HostGame.Exec("call GameManager.Quit");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
	}

	[Fact]
	public void ListenersMayStopAndStartWhileTheirEventRuns()
	{
		HostGame.Start(NewDir());
		int self = 0, added = 0, other = 0;
		UnityEngine.Events.UnityAction once = null;
		// The handler removes itself and adds a listener while the event runs. The first trigger
		// counts self and other only, and the new listener first runs on the second trigger, which
		// gives (1, 1, 2).
		once = () => { self++; EventManager.StopListening("testEvent", once); EventManager.StartListening("testEvent", () => added++); };
		EventManager.StartListening("testEvent", once);
		EventManager.StartListening("testEvent", () => other++);
		EventManager.TriggerEvent("testEvent");
		EventManager.TriggerEvent("testEvent");
		Assert.Equal((1, 1, 2), (self, added, other));
		// StopListening with only a name drops every listener of that event, so triggering it, or
		// an event nobody registered, changes no count and does not throw.
		EventManager.StopListening("testEvent");
		EventManager.TriggerEvent("testEvent");
		EventManager.TriggerEvent("nobodyListens");
		Assert.Equal((1, 1, 2), (self, added, other));
	}
}
