using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// States are registered by unique ID, and the first one added becomes the current state.
/// </summary>
public class FSMSystem
{
    private List<FSMState> states;

    // The only way one can change the state of the FSM is by performing a transition
    // Don't change the CurrentState directly
    private StateID currentStateID;
    public StateID CurrentStateID { get { return currentStateID; } }
    private FSMState currentState;
    public FSMState CurrentState { get { return currentState; } }
    private Transition currentTransition;
    public Transition CurrentTransition { get { return currentTransition; } }

    public FSMSystem()
    {
        states = new List<FSMState>();
    }

    // This method places new states inside the FSM,
    //or prints an ERROR message if the state was already inside the List.
    // First state added is also the initial state.
    public void AddState(FSMState s)
    {
        // Check for Null reference before adding
        if (s == null)
        {
            Debug.LogError("FSM ERROR: Null reference is not allowed");
        }
        // First State inserted is also the Initial state  
        //   the state the machine is in when the simulation begins
        if (states.Count == 0)
        {
            states.Add(s);
            currentState = s;
            currentStateID = s.ID;
            return;
        }

        // Add the state to the List if it's not inside it
        foreach (FSMState state in states)
        {
            // IDs must be unique because the lookups below stop at the first match.
            if (state.ID == s.ID)
            {
                Debug.LogError("FSM ERROR: Impossible to add state " + s.ID.ToString() +
                               " because state has already been added");
                return;
            }
        }

        states.Add(s);
    }

    // This method delete a state from the FSM List if it exists, 
    //   or prints an ERROR message if it was not on the List.
    public void DeleteState(StateID id)
    {
        // Check for NullState before deleting
        if (id == StateID.NullStateID)
        {
            Debug.LogError("FSM ERROR: NullStateID is not allowed for a real state");
            return;
        }

        // Search the List and delete the state if it's inside it
        foreach (FSMState state in states)
        {
            if (state.ID == id)
            {
                // Returns right after Remove, so the enumeration never continues over the changed
                // list.
                states.Remove(state);
                return;
            }
        }
        Debug.LogError("FSM ERROR: Impossible to delete state " + id.ToString() +
                       ". It was not on the list of states");
    }

    // This method tries to change the state the FSM is in based on
    // the current state and the transition passed. If current state
    //  doesn't have a target state for the transition passed, 
    // an ERROR message is printed.
    // Either way the CurrentTransition is set to the the transition passed.
    public void PerformTransition(Transition trans)
    {
        // Check for NullTransition before changing the current state
        if (trans == Transition.NullTransition)
        {
            Debug.LogError("FSM ERROR: NullTransition is not allowed for a real transition");
            return;
        }

        // Set before the leave and enter hooks run, so they can read which transition caused the
        // change. It is cleared after a successful change but left set when no target exists.
        currentTransition = trans;

        // Check if the currentState has the transition passed as argument
        StateID id = currentState.GetOutputState(trans);
        if (id == StateID.NullStateID)
        {
            Debug.LogError("FSM ERROR: State " + currentStateID + " does not have a target state " +
                           " for transition " + trans);
            return;
        }

        // Update the currentStateID and currentState		
        foreach (FSMState state in states)
        {
            if (state.ID == id)
            {
                // Do the post processing of the state before setting the new one
                currentState.DoBeforeLeaving();
                currentStateID = id;

                // The old state's leave hook has already run here, and the new state's enter hook
                // runs after the swap.
                currentState = state;
                Debug.Log(state);
                // Reset the state to its desired condition before it can reason or act
                currentState.DoBeforeEntering();
                break;
            }
        }
        currentTransition = Transition.NullTransition;

    } // PerformTransition
}
