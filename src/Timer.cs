using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The lives refill timer: one wait of TotalSecondsToWait per missing life, each wait that ends
/// handing a life to LivesManager. Waits run in real time from a start kept in PlayerPrefs, so
/// lives refill while the game is closed, as the lives reminder assumes.
/// </summary>
public class Timer : MonoBehaviour {
	// PlayerPrefs key of the running wait's start (UTC ticks); empty while the timer is stopped.
	const string startKey = "livesTimerStart";

	public int iterationsLeft;

	private bool ready;
	private DateTime startTime;

	public int TotalSecondsToWait { get; set; }
	public bool TimerRunning { get; private set; }

	IEnumerator Start() {
		string savedStart = PlayerPrefs.GetString(startKey);
		if (savedStart != "") {
			startTime = new DateTime(long.Parse(savedStart));
			TimerRunning = true;
		}
		// LivesManager loads the saved lives and sets iterationsLeft once every remote parameter is
		// in; the extra frame lets it do so before the waits are counted.
		yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);
		yield return null;
		ready = true;
	}

	void Update() {
		if (!ready || !TimerRunning)
			return;
		// After a long absence several waits have ended; each hands one life.
		while (iterationsLeft > 0 && (DateTime.UtcNow - startTime).TotalSeconds >= TotalSecondsToWait) {
			SaveStart(startTime.AddSeconds(TotalSecondsToWait));
			iterationsLeft--;
			LivesManager.instance.TimerAddLifes(1);
		}
		if (iterationsLeft <= 0) {
			TimerRunning = false;
			PlayerPrefs.SetString(startKey, "");
		}
	}

	public void RestartTimer() {
		SaveStart(DateTime.UtcNow);
		TimerRunning = true;
	}

	void SaveStart(DateTime start) {
		startTime = start;
		PlayerPrefs.SetString(startKey, start.Ticks.ToString());
	}
}
