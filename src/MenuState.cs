/*
 * FSM state for the main menu. Reason handles the back key as step-by-step panel navigation, and
 * when no subpanel is open it sends the Android app to the background. Entering resets the grid,
 * shows the menu panel and dims the fade image to alpha 0.75. Leaving clears the fade and pauses
 * the theme, except on the transition into the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

public class MenuState : FSMState
{
    private MenuStateManager mm;

    public MenuState(MenuStateManager mm)
    {
        this.mm = mm;
        stateID = StateID.MenuStateID;
    }

    public override void Reason()
    {
        // Handled only while the game's current state is this menu state. The checks run in a
        // fixed order: credit and delete return to options, and the other panels return to the
        // main panel.
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.GetInstance().GetCurrentStateID() == mm.state.ID)
        {
            if (mm.levelPanel.Visible)
            {
                mm.levelPanel.HidePanel();
                mm.panel.ShowPanel();
            }
            else if (mm.optionPanel.Visible)
            {
                mm.optionPanel.HidePanel();
                mm.panel.ShowPanel();
            }
            else if (mm.creditPanel.Visible)
            {
                mm.creditPanel.HidePanel();
                mm.optionPanel.ShowPanel();
            }
            else if (mm.deletePanel.Visible)
            {
                mm.deletePanel.HidePanel();
                mm.optionPanel.ShowPanel();
            }
            else if (mm.shopPanel.Visible)
            {
                mm.shopPanel.HidePanel();
                mm.panel.ShowPanel();
            }
            else
            {
                // Calls moveTaskToBack on the current Android activity, then disposes both Java
                // handles.
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call<bool>("moveTaskToBack", true);
                activity.Dispose();
                unityPlayer.Dispose();
            }
        }
    }

	public override void DoBeforeEntering ()
	{
        // UI
        EventManager.TriggerEvent("unPauseTheme");
        GridManager.GetInstance().ResetGrid();
        mm.panel.ShowPanel();
        EventManager.TriggerEvent("blurOn");
        Color fadeColor = mm.fade.color;
        fadeColor.a = 0.75f;
        mm.fade.color = fadeColor;

    }

    public override void DoBeforeLeaving()
    {
        // The theme is left playing when moving from the menu to the editor.
        if (GameManager.CurrentTransition != Transition.MenuEditTransition)
            EventManager.TriggerEvent("pauseTheme");
        Debug.Log("leaving");
        Color fadeColor = mm.fade.color;
        fadeColor.a = 0;
        mm.fade.color = fadeColor;

    }
    public override void Act()
    {
    }
}
