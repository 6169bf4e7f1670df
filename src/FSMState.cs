using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game states. Each state maps the transitions it accepts to the states they lead
/// to; FSMSystem asks it where a transition goes and calls the enter and leave hooks.
/// </summary>
public abstract class FSMState
{
    private Dictionary<Transition, StateID> map = new Dictionary<Transition, StateID>();
    protected StateID stateID;
    public StateID ID { get { return stateID; } }

    // Rejects the null values and a second target for the same transition, with an error, as
    // FSMSystem does.
    public void AddTransition(Transition trans, StateID id)
    {
        if (trans == Transition.NullTransition)
        {
            Debug.LogError("FSMState ERROR: NullTransition is not allowed for a real transition");
            return;
        }
        if (id == StateID.NullStateID)
        {
            Debug.LogError("FSMState ERROR: NullStateID is not allowed for a real ID");
            return;
        }
        if (map.ContainsKey(trans))
        {
            Debug.LogError("FSMState ERROR: State " + stateID + " already has transition " + trans);
            return;
        }
        map.Add(trans, id);
    }

    /// <summary>
    /// The state the transition leads to, or NullStateID when this state has no such transition.
    /// </summary>
    public StateID GetOutputState(Transition trans)
    {
        StateID id;
        return map.TryGetValue(trans, out id) ? id : StateID.NullStateID;
    }

    public virtual void DoBeforeEntering() { }

    public virtual void DoBeforeLeaving() { }

    // Called every frame: Reason decides on transitions, Act runs the state.
    public abstract void Reason();

    public abstract void Act();
}
