using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level clock: counts the level's time down while the player plays and ends the attempt with
/// a time death at zero. It waits while the game is paused and stops for the infinite-time
/// power-up, a death, a win or the end of the game. A level time of 0 or less has no limit.
/// </summary>
public class CountDown : MonoBehaviour {
	public Text countDownText;

	private float timeLeft;
	private bool counting;
	private bool paused;
	private bool infiniteTime;

	public bool Counting { get { return counting; } }

	void Awake() {
		EventManager.StartListening("startGame", StartCountDown);
		EventManager.StartListening("pause", () => { paused = PlayStateManager.instance.pause; });
		EventManager.StartListening("activateInfinityAbility", () => { infiniteTime = true; });
		// Raised when the abilities are turned off, at a win or the end of the game.
		EventManager.StartListening("disableAbilities", () => { infiniteTime = false; });
		EventManager.StartListening("revivePlayer", Revive);
		EventManager.StartListening("win", StopCountDown);
		EventManager.StartListening("endGame", StopCountDown);
	}

	void Update() {
		if (!counting || paused || infiniteTime)
			return;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			timeLeft = 0;
			counting = false;
			PlayStateManager.instance.TimeGameOver();
		}
		ShowTime();
	}

	/// <summary>
	/// Every start of an attempt, after a death too, gets the level's full time.
	/// </summary>
	void StartCountDown() {
		timeLeft = GridManager.Instance.gridObject.GetTime();
		counting = timeLeft > 0;
		ShowTime();
	}

	/// <summary>
	/// A revived player goes on with the time left, and at least the remote minimum revive time
	/// after a time death.
	/// </summary>
	void Revive() {
		counting = GridManager.Instance.gridObject.GetTime() > 0;
		timeLeft = Mathf.Max(timeLeft, RemoteSettingsManager.Instance.Remote_minReviveTime);
		ShowTime();
	}

	void ShowTime() {
		countDownText.text = Mathf.CeilToInt(timeLeft).ToString();
	}

	public void StopCountDown() {
		counting = false;
	}

	public void PauseCountDown() {
		paused = true;
	}

	public void UnPauseCountDown() {
		paused = false;
	}

	public void KillerDeath() {
		StopCountDown();
	}
}
