/*
 * Menu scene component that holds the panel, fade and animator references and creates its
 * MenuState in Awake. The instance getter finds the component on first access. When ColorManager's
 * bruteForce flag is set at Start, it skips the intro and slides the panels into place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

public class MenuStateManager : StateManager 
{
	public Image fade;
	public Animator fadeIn;
    public Animator logo;
    public Panel levelPanel;
    public Panel optionPanel;
    public Panel creditPanel;
    public Panel deletePanel;
    public Panel shopPanel;
    public Transform lockedEdit;
    public Transform unlockedEdit;

    private static MenuStateManager menuStatemanager;

	public static MenuStateManager instance
	{
		get
		{
			if(!menuStatemanager)
			{
				menuStatemanager = FindObjectOfType(typeof (MenuStateManager)) as MenuStateManager;

				if (!menuStatemanager)
				{
					Debug.LogError ("No active instance of MenuStateManager script was found");
				}
			}
			return menuStatemanager;
		}
	}

    private void Awake()
    {
        state = new MenuState(this);
    }

    void Start ()
	{
        
        if (ColorManager.Instance.bruteForce)
        {
            fadeIn.StopPlayback();
            logo.StopPlayback();
            panel.SetDirection("left");
            panel.MovePanel();
            optionPanel.MovePanel();
            // Clearing the flag makes the skip apply to a single Start only.
            ColorManager.Instance.bruteForce = false;
        }
	}

    
}
