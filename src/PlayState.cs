/*
 * Play-mode state of the game's state machine, driven by a PlayStateManager. Entering saves
 * statistics, resets the current level's grid, calibrates the accelerometer, raises "changeLevel"
 * and starts the manager's level intro. Leaving saves again, raises "endGame" and hides the pause
 * panel. Each frame Act moves the player unless play is paused or won, and Reason handles Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayState : FSMState
{
    GameManager         gm;
    PlayStateManager    pm;

    /// <summary>
    /// Set by PlayStateManager when a level is won and cleared at each countdown start; while true,
    /// Escape, calibration and movement are ignored.
    /// </summary>
    internal bool       win;

    public PlayState(PlayStateManager pm)
    {
        this.pm = pm;
        gm = GameManager.GetInstance();
        stateID = StateID.PlayStateID;
    }

    public override void Reason()
    {
        // The manager holds disableBack true during the level intro and the win sequence, so
        // Escape does nothing then.
        if (Input.GetKeyDown(KeyCode.Escape) && !win && !pm.player.Dying && !pm.disableBack)
        {
            // If the level panel is open, back closes it and goes back to the pause panel, still
            // paused, instead of quitting.
            if (MenuStateManager.instance.levelPanel.Visible)
            {
                MenuStateManager.instance.levelPanel.HidePanel();
                pm.Pause(true);
                GameManager.Instance.ShowCorrectPanel();
            }
            else
            {
                gm.Quit();
                pm.panel.HidePanel();
                pm.dotsPanel.HidePanel();

                PauseStateManager.GetInstance().panel.HidePanel();
            }
        }
    }
    public override void DoBeforeEntering()
    {
        GameStatisticsManager.instance.SaveData();
        GridManager.Instance.ResetGridCurrentLevel();
        Utilities.instance.CalibrateAccelerometer();

        EventManager.TriggerEvent("changeLevel");
        pm.StartMenuEnterCoroutine();
    }
    public override void DoBeforeLeaving()
    {
        GameStatisticsManager.instance.SaveData();
        
        EventManager.TriggerEvent("endGame");

        PauseStateManager.GetInstance().panel.HidePanel();
    }
    public override void Act()
    {
        // While the pause panel shows, the play panel is moved away.
        if (PauseStateManager.GetInstance().panel.Visible && pm.panel.Visible)
        {
            pm.panel.MoveHide();
        }
        
        if (InputManager.Holding() && !win && !pm.pause)
        {
            EventManager.TriggerEvent("calibrate");
        }
        if (!pm.pause && !win)
        {
            GridManager.GetInstance().MovePlayer();
        }
    }
}
