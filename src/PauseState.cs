/*
 * State for the pause screen: entering shows the PauseStateManager's panel and leaving hides it,
 * with no per-frame action or transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseState : FSMState
{
    PauseStateManager pm;

    public PauseState(PauseStateManager pm)
    {
        this.pm = pm;
        stateID = StateID.PauseStateID;
    }

    public override void Reason() { }

    public override void DoBeforeEntering()
    {
        pm.panel.ShowPanel();
    }
    public override void DoBeforeLeaving()
    {
        pm.panel.HidePanel();
    }

    public override void Act() { }
}
