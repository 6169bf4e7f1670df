using UnityEngine;

/// <summary>
/// Base for state managers: it holds the state's main panel and its FSM state.
/// </summary>
public class StateManager : MonoBehaviour
{
    public Panel panel;

    public FSMState state;

    public FSMState GetState()
    {
        return state;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
