/*
 * Builds and drives the game's finite state machine and turns UI actions into its transitions.
 * Start copies remote tuning values in a coroutine and builds the machine from the states held by
 * the menu, play and edit-level managers. Update then calls Reason and Act on the current state
 * every frame. Play, Quit, Edit and GameOver check the current state ID and fire the transition
 * that fits it; they ignore states they don't handle. The panel methods likewise show or hide UI
 * depending on the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A concrete subclass lets a UnityEvent with a float argument be serialized and set up in the
/// Inspector.
/// </summary>
[System.Serializable]
public class UnityFloatEvent : UnityEngine.Events.UnityEvent<float>
{
}

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Static reference read directly by CurrentStateID, CurrentTransition, MainCanvas and
	/// GetInstance, with no lookup. The Instance getter must run first, which Awake does.
	/// </summary>
	private static GameManager instance;

    public CanvasScaler mainCanvas;

	public Panel privacyPolicyPanel;

    private FSMSystem fsm;

	[HideInInspector]
	public float winTime = 1;

	[HideInInspector]
	public float minWinPercentage = 97.0f;

	[HideInInspector]
	public float minWinDistance = 0.1f;

	[HideInInspector]
	public float fastSpeed = 10;

    [HideInInspector]
    public float slowSpeed = 60;

    public float timeBetweenConsecutiveDeaths = 1;

	public bool bruteForce = true;

	public static GameManager GetInstance()
	{
		return instance;
	}

	public StateID GetCurrentStateID()
	{
		return fsm.CurrentStateID;
	}

	public static GameManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if (!instance)
					Debug.LogError("No active instance of the gameManager script was found");
			}
			return instance;
		}
	}
	public static StateID CurrentStateID
	{
		get
		{
			return instance.fsm.CurrentStateID;
		}
	}

	public static Transition CurrentTransition
	{
		get
		{
			return instance.fsm.CurrentTransition;
		}
	}

    public static CanvasScaler MainCanvas
    {
        get
        {
			return instance.mainCanvas;
        }
    }

	void Awake()
	{
		Application.targetFrameRate = 60;
		// Logging Instance forces the singleton lookup so the static members can use the field.
		Debug.Log(Instance);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	IEnumerator Start()
	{
		StartCoroutine(GetRemoteSettings(Time.time));
		// The machine is built before the first yield, so it already exists when Update first
		// calls into it.
		MakeFSM();


		yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);
	}

	void Update()
	{
		fsm.CurrentState.Reason();
		fsm.CurrentState.Act();
	}

	public void ShowPrivacyPolicyPanel()
	{
		// A missing key or a stored 0 shows the panel. Only the value 1 written by
		// AcceptPrivacyPolicy stops the panel on later launches.
		if (!PlayerPrefs.HasKey("privacyPolicy") || PlayerPrefs.GetInt("privacyPolicy") == 0)
		{
			// El usuario no ha aceptado aún la política de privacidad o es la primera vez que inicia el juego
			PlayerPrefs.SetInt("privacyPolicy", 0);
			privacyPolicyPanel.ShowPanel();
		}
	}
	
	public void AcceptPrivacyPolicy()
	{
		// El usuario acepta la política de privacidad
		PlayerPrefs.SetInt("privacyPolicy", 1);
	}

	public void ShowPlayPanel()
	{
		// Only the play and edit-level states open a pause panel; in other states nothing happens.
		if (CurrentStateID == StateID.PlayStateID)
		{
			PauseStateManager.GetInstance().panel.ShowPanel();
		}
		else if (CurrentStateID == StateID.EditLevelStateID)
		{
			EditLevelStateManager.instance.pausePanel.ShowPanel();
		}
	}

	public void ShowCorrectPanel()
	{
		if (GetCurrentStateID() == StateID.MenuStateID)
		{
			MenuStateManager.instance.panel.ShowPanel();
		}
		else if (GetCurrentStateID() == StateID.PlayStateID)
		{
			PauseStateManager.GetInstance().panel.ShowPanel();
			EventManager.TriggerEvent("gameFadeOn");
		}
	}

	public void HidePlayPanel()
	{
		if (GetCurrentStateID() == StateID.PlayStateID)
		{
			PlayStateManager.instance.panel.HidePanel();
			PlayStateManager.instance.dotsPanel.HidePanel();
		}
		else if (CurrentStateID == StateID.EditLevelStateID)
		{
			EditLevelStateManager.instance.playPanel.HidePanel();
			// Leaving the editor's play panel brings the dots panel back instead of hiding it.
			PlayStateManager.instance.dotsPanel.ShowPanel();
		}
	}

	public void Play()
	{
		// Play serves as start, pause and resume. From the menu it starts only if
		// LivesManager.StartGame returns true, hiding the menu downward first. In play it pauses,
		// in pause it resumes, after game over it replays, and in the editor it plays the edited
		// level.
		switch (fsm.CurrentStateID)
		{
			case StateID.MenuStateID:
				if (LivesManager.instance.StartGame())
				{
					MenuStateManager.instance.panel.HideInNewDirection("down");
					SetTransition(Transition.PlayTransition);
				}
				break;
			case StateID.PlayStateID:
				SetTransition(Transition.PauseTransition);
				break;
			case StateID.PauseStateID:
				SetTransition(Transition.UnPauseTransition);
				break;
			case StateID.GameOverStateID:
				SetTransition(Transition.ReplayTransition);
				break;
			case StateID.EditLevelStateID:
				SetTransition(Transition.EditPlayTransition);
				break;
		}
	}

	public void Quit()
	{
		switch (fsm.CurrentStateID)
		{
			case StateID.PlayStateID:
				SetTransition(Transition.QuitTransition);
				break;
			case StateID.EditLevelStateID:
				SetTransition(Transition.EditMenuTransition);
				break;
			case StateID.GameOverStateID:
				SetTransition(Transition.MenuTransition);
				break;
		}
	}

	public void GameOver()
	{
		if (fsm.CurrentStateID == StateID.PlayStateID)
			SetTransition(Transition.GameOverTransition);
	}

	public void Edit()
	{
		if (fsm.CurrentStateID == StateID.PlayStateID)
			SetTransition(Transition.PlayEditTransition);
		else if (fsm.CurrentStateID == StateID.MenuStateID)
			SetTransition(Transition.MenuEditTransition);
	}

	public void SaveGameData()
	{
		SaveDataManager.instance.SaveData();
	}

	public void LoadGameData()
	{
		SaveDataManager.instance.LoadData();
	}

	private void MakeFSM()
	{
		MenuState menu = (MenuState)MenuStateManager.instance.GetState();
		Debug.Log(menu);

		// Sets the allowed moves: the menu goes to play or the editor; play goes to pause, game
		// over, the editor or the menu; the editor goes to play or the menu. Only these three
		// states are added to the machine.
		menu.AddTransition(Transition.PlayTransition, StateID.PlayStateID);
		menu.AddTransition(Transition.MenuEditTransition, StateID.EditLevelStateID);

		PlayState PS = (PlayState)PlayStateManager.instance.GetState();
		PS.AddTransition(Transition.PauseTransition, StateID.PauseStateID);
		PS.AddTransition(Transition.GameOverTransition, StateID.GameOverStateID);
		PS.AddTransition(Transition.PlayEditTransition, StateID.EditLevelStateID);
		PS.AddTransition(Transition.QuitTransition, StateID.MenuStateID);

		EditLevelState ELS = (EditLevelState)EditLevelStateManager.instance.GetState();
		ELS.AddTransition(Transition.EditPlayTransition, StateID.PlayStateID);
		ELS.AddTransition(Transition.EditMenuTransition, StateID.MenuStateID);

		fsm = new FSMSystem();
		fsm.AddState(menu);
		fsm.AddState(PS);
		fsm.AddState(ELS);
	}

	void SetTransition(Transition t)
	{
		fsm.PerformTransition(t);
	}

	private IEnumerator GetRemoteSettings(float startTime)
	{
		// Waits until the settings are ready or until Timeout seconds have passed, then copies
		// whatever values are present.
		while (!RemoteSettingsManager.Instance.Ready &&
			Time.time - startTime < RemoteSettingsManager.Instance.Timeout)
		{
			// Wait until settings are fetched.
			yield return null;
		}

		winTime = RemoteSettingsManager.Instance.Remote_winZoneTime;
		minWinDistance = RemoteSettingsManager.Instance.Remote_winZoneDistance;
		fastSpeed = RemoteSettingsManager.Instance.Remote_speedAreasVelocity;
		slowSpeed = RemoteSettingsManager.Instance.Remote_slowDownAreasVelocity;
		// Four values were copied, so four are added to the shared counter that the Start methods
		// wait on together with other managers' counts.
		RemoteSettingsManager.Instance.NumberOfRemoteParametersReady += 4;
	}
}
