using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily reward wait: the wheel can be spun once TotalSecondsToWait have passed since the last
/// reward was claimed (kept in the save file). A spin claims the reward, starts the next wait,
/// schedules its reminder and allows one more spin paid by an ad.
/// </summary>
public class RewardTimerManager : MonoBehaviour {
	// The wheel's spin button; its own click listener (RewardManager.SpinRewardWheel) spins.
	public Button spinButton;
	// RewardManager's second spin button, which shows the roulette ad.
	public Button secondRewardButton;
	// Time left until the next spin.
	public Text timerText;

	private bool ready;
	private bool rewardAvailable;

	public int TotalSecondsToWait { get; private set; }
	public bool SecondRewardRouletteAdWatched { get; set; }

	IEnumerator Start() {
		SecondRewardRouletteAdWatched = BoolPlayerPrefs.GetBool("secondRewardRouletteAdWatched");
		CheckSecondRewardADVIsAvailable();
		spinButton.onClick.AddListener(ClaimReward);
		// The save file is loaded once every remote parameter is in. Reading the wait adds nothing
		// to that count.
		yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);
		TotalSecondsToWait = RemoteSettingsManager.Instance.Remote_rewardTimerTotalSeconds;
		ready = true;
		// Reminders of an earlier session were cancelled at start, so a running wait gets its
		// reminder again.
		if (SecondsLeft() > 0)
			LocalNotificationManager.instance.CreateRewardNotificationFromTimerCheck(DateTime.Now);
	}

	void Update() {
		if (!ready)
			return;
		double secondsLeft = SecondsLeft();
		rewardAvailable = secondsLeft <= 0;
		spinButton.interactable = rewardAvailable;
		timerText.text = rewardAvailable ? "" : TimeSpan.FromSeconds(Math.Ceiling(secondsLeft)).ToString();
	}

	double SecondsLeft() {
		DateTime lastRewardClaimed = SaveDataManager.instance.GetLastRewardClaimed();
		// MaxValue is the save file's "never claimed".
		if (lastRewardClaimed == DateTime.MaxValue)
			return 0;
		return TotalSecondsToWait - (DateTime.Now - lastRewardClaimed).TotalSeconds;
	}

	public void CheckSecondRewardADVIsAvailable() {
		secondRewardButton.interactable = !SecondRewardRouletteAdWatched;
	}

	void ClaimReward() {
		if (!rewardAvailable)
			return;
		rewardAvailable = false;
		SaveDataManager.instance.SaveLastRewardClaimed(DateTime.Now);
		SecondRewardRouletteAdWatched = false;
		BoolPlayerPrefs.SetBool("secondRewardRouletteAdWatched", false);
		CheckSecondRewardADVIsAvailable();
		LocalNotificationManager.instance.CreateRewardNotification();
	}
}
