/*
 * Shows Unity Ads placements and grants the matching reward when a placement finishes, while
 * pacing unprompted timed ads with three elapsed-time counters. Start restores two of the counters
 * from PlayerPrefs, Update advances all three every frame, and pause or quit writes them back.
 * ShowAd picks a result callback for each placement ID; each callback applies its reward only on
 * Finished, and every callback clears showingAd. Reward sizes and pacing intervals are copied from
 * RemoteSettingsManager in GetRemoteSettings. That coroutine adds to a shared readiness counter,
 * and Start waits on that counter before loading the double-asterisk timestamp.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton reference. The static properties read this field directly, so it has to be
	/// resolved through instance first, which Awake does.
	/// </summary>
	private static AdsManager adsManager;

	[HideInInspector]
	[Tooltip("Time between timed ads in seconds")]
	public int timeBetweenTimedAds;

	[HideInInspector]
	public int creditsForTimedAds;

	[Tooltip("Number of Lives the player receives watching an Ad")]
	public int livesForRewardAd;

	[Tooltip("Number of Resurrections the player receives watching an Ad")]
	public int resurrectionsForRewardAd;

	[HideInInspector]
	public bool showingAd;

	[Space]
	public RewardTimerManager rewardTimerManager;

	/// <summary>
	/// Seconds since any ad, seconds since the last timed ad, and seconds played in this launch.
	/// Only the first two are saved to PlayerPrefs; realSecondsOfPlay starts at zero every session.
	/// </summary>
	private float secondsSinceLastAd;
	private float secondsSinceLastTimedAd;
	private float realSecondsOfPlay;

	private int timeSinceStartUpBeforeAd;
	private int minTimeToWaitAfterAd;

	/// <summary>
	/// Interval in seconds between double-asterisk ads, and the wall-clock time one was last
	/// offered. The time is kept as a string in PlayerPrefs so it survives restarts.
	/// </summary>
	private int timeBetweenDoubleAsteriskAd;
	private DateTime timeOfLastLastDoubleAsteriskAd;

	public static bool TimedAdReady
	{
		get
		{
			// True only when all three strict checks pass. With minTimeToWaitAfterAd 30,
			// timeBetweenTimedAds 120 and timeSinceStartUpBeforeAd 60, the player needs over 30 s
			// since any ad, over 120 s since the last timed ad, and over 60 s of play in this
			// launch.
			if (adsManager.secondsSinceLastAd > adsManager.minTimeToWaitAfterAd &&
				adsManager.secondsSinceLastTimedAd > adsManager.timeBetweenTimedAds &&
				adsManager.realSecondsOfPlay > adsManager.timeSinceStartUpBeforeAd)
				return true;
			else
				return false;
		}
	}

	public static bool ReadyForDoubleAsteriskAd
	{
		get
		{
			// Uses wall-clock DateTime rather than frame time, so the wait keeps counting while
			// the app is closed.
			return ((DateTime.Now - instance.timeOfLastLastDoubleAsteriskAd).TotalSeconds > adsManager.timeBetweenDoubleAsteriskAd);
		}
	}

	public static AdsManager instance
	{
		get
		{
			if (!adsManager)
			{
				adsManager = FindObjectOfType(typeof(AdsManager)) as AdsManager;
				if (!adsManager)
					Debug.LogError("No active instance of the AdsManager script found");
			}
			return adsManager;
		}
	}

	void Awake()
	{
		// Reading instance here fills the static field, so the static properties work once this
		// object is awake.
		instance.transform.position = Vector3.zero;
		secondsSinceLastAd = 0f;
		secondsSinceLastTimedAd = 0f;
		realSecondsOfPlay = 0f;
	}

	IEnumerator Start()
	{
		// Awake zeroed the counters; these reads restore the values saved at the last pause or
		// quit, or 0 when nothing was saved.
		secondsSinceLastAd = PlayerPrefs.GetFloat("secondsSinceLastAd");
		secondsSinceLastTimedAd = PlayerPrefs.GetFloat("secondsSinceLastTimedAd");

		StartCoroutine(GetRemoteSettings(Time.time));

		// This coroutine and other managers each add their own parameter count to a shared
		// counter. Execution continues only when the total equals the expected number.
		yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);

		// On first run the timestamp is set one full interval in the past, so the double-asterisk
		// ad is available straight away.
		if (!PlayerPrefs.HasKey("timeOfLastLastDoubleAsteriskAd"))
			PlayerPrefs.SetString("timeOfLastLastDoubleAsteriskAd", DateTime.Now.AddSeconds(-timeBetweenDoubleAsteriskAd).ToString());

		timeOfLastLastDoubleAsteriskAd = DateTime.Parse(PlayerPrefs.GetString("timeOfLastLastDoubleAsteriskAd"));
	}

	void Update()
	{
		// Time.deltaTime follows Time.timeScale, so these counters stop while the time scale is
		// zero.
		secondsSinceLastAd += Time.deltaTime;
		secondsSinceLastTimedAd += Time.deltaTime;
		realSecondsOfPlay += Time.deltaTime;
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Saves the counters so the ad pacing carries over to the next launch.
			SaveSecondsSinceLastAds();
		}
	}

	void OnApplicationQuit()
	{
		SaveSecondsSinceLastAds();
	}

	public void ShowAd(string placementID)
	{
		// If the placement is not ready, nothing is shown and showingAd stays as it was.
		if (Advertisement.IsReady(placementID))
		{
			// Placement IDs that none of the cases below match keep this callback, which grants
			// one life through ShopManager.
			ShowOptions so = new ShowOptions
			{
				resultCallback = HandleBuyShowResult
			};
			showingAd = true;
			switch (placementID)
			{
				case "livesrewardad":
					so = new ShowOptions
					{
						resultCallback = HandleLivesRewardAdShowResult
					};
					break;
				case "reviverewardad":
					so = new ShowOptions
					{
						resultCallback = HandleReviveRewardAdShowResult
					};
					break;
				case "lifeAd":
					so = new ShowOptions
					{
						resultCallback = HandleBuyShowResult
					};
					break;
				case "timedAd":
					so = new ShowOptions
					{
						resultCallback = HandleTimedAd
					};
					break;
				case "buyrevivead":
					so = new ShowOptions
					{
						resultCallback = HandleBuyReviveAd
					};
					break;
				case "rouletterewardad":
					so = new ShowOptions
					{
						resultCallback = HandleRouletteRewardAd
					};
					break;
				case "reloadLivesad":
					so = new ShowOptions
					{
						resultCallback = HandleBuyLivesAd
					};
					break;
				case "doubleasteriskrewardad":
					so = new ShowOptions
					{
						resultCallback = HandleDoubleAsteriskRewardAd
					};
					break;
				default:
					break;
			}
			Advertisement.Show(placementID, so);
			// The since-any-ad counter resets when the ad is requested, not when its result
			// arrives.
			ResetSecondsSinceLastAd();
		}
	}

	private void HandleLivesRewardAdShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				// Adds the lives, notifies listeners, then asks LivesManager to go to the game.
				LivesManager.instance.AddLives(livesForRewardAd);
				EventManager.TriggerEvent("livesChanged");
				LivesManager.instance.GoToGame();
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
	}

	private void HandleBuyLivesAd(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				// Caps the grant at timerLivesLimit. With 2 lives, a reward of 2 and a limit of 5,
				// 4 < 5, so 2 are added. With 3 lives, 3 + 2 is not below 5, so 5 - 3 = 2 are
				// added and the total reaches the limit.
				if (LivesManager.LivesAvailable + instance.livesForRewardAd < LivesManager.instance.timerLivesLimit)
				{
					LivesManager.instance.AddLives(livesForRewardAd);
					EventManager.TriggerEvent("livesChanged");
				}
				else
				{
					LivesManager.instance.AddLives(LivesManager.instance.timerLivesLimit - LivesManager.LivesAvailable);
					EventManager.TriggerEvent("livesChanged");
				}
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
	}

	private void HandleRouletteRewardAd(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				EventManager.TriggerEvent("reRollRoulette");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
		// These steps run whatever the result was, so even a skipped or failed ad marks the second
		// roulette reward as used and saves that flag.
		rewardTimerManager.SecondRewardRouletteAdWatched = true;
		BoolPlayerPrefs.SetBool("secondRewardRouletteAdWatched", rewardTimerManager.SecondRewardRouletteAdWatched);
		rewardTimerManager.CheckSecondRewardADVIsAvailable();
	}

	private void HandleReviveRewardAdShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The revive ad was successfully shown.");
				ShopManager.instance.AddRevive(1);
				// Grants one revive and also selects the revive ability.
				AbilityManager.SetAbility(Ability.REVIVE);
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
	}

	private void HandleTimedAd(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				ShopManager.instance.AddCredits(creditsForTimedAds);
				Debug.Log("The ad was successfully shown.");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		// The timed-ad counter resets on any result, so a skipped or failed timed ad still
		// restarts the full wait.
		ResetSecondsSinceLastTimedAd();
		showingAd = false;
	}

	private void HandleBuyReviveAd(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				ShopManager.instance.AddRevive(resurrectionsForRewardAd);
				EventManager.TriggerEvent("updateAbilityGUI");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
	}

	private void HandleBuyShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				ShopManager.instance.AddLives(1);
				Debug.Log("The ad was successfully shown.");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		showingAd = false;
	}

	private void HandleDoubleAsteriskRewardAd(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				// Grants the amount PlayStateManager reports as WinCreditsDifference, then fires
				// doubleCredits for listeners.
				ShopManager.instance.AddCredits(PlayStateManager.instance.WinCreditsDifference);
				EventManager.TriggerEvent("doubleCredits");
				Debug.Log("The ad was successfully shown.");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
		// On any result the timestamp is renewed and saved and the button is hidden. This starts a
		// new wait of timeBetweenDoubleAsteriskAd seconds.
		timeOfLastLastDoubleAsteriskAd = DateTime.Now;
		PlayerPrefs.SetString("timeOfLastLastDoubleAsteriskAd", DateTime.Now.ToString());
		PlayStateManager.instance.doubleAsteriskButton.gameObject.SetActive(false);
		showingAd = false;
	}

	private void ResetSecondsSinceLastAd()
	{
		PlayerPrefs.SetFloat("secondsSinceLastAd", 0f);
		// Reads the value back so the field matches what is stored.
		secondsSinceLastAd = PlayerPrefs.GetFloat("secondsSinceLastAd");
	}

	private void ResetSecondsSinceLastTimedAd()
	{
		PlayerPrefs.SetFloat("secondsSinceLastTimedAd", 0f);
		secondsSinceLastTimedAd = PlayerPrefs.GetFloat("secondsSinceLastTimedAd");
	}

	private void SaveSecondsSinceLastAds()
	{
		PlayerPrefs.SetFloat("secondsSinceLastAd", secondsSinceLastAd);
		PlayerPrefs.SetFloat("secondsSinceLastTimedAd", secondsSinceLastTimedAd);
	}

	private IEnumerator GetRemoteSettings(float startTime)
	{
		// Waits until the settings are ready or until Timeout seconds have passed since startTime.
		// After a timeout, the values below are copied from whatever the manager currently holds.
		while (!RemoteSettingsManager.Instance.Ready &&
			Time.time - startTime < RemoteSettingsManager.Instance.Timeout)
		{
			// Wait until settings are fetched.
			yield return null;
		}

		timeBetweenTimedAds = RemoteSettingsManager.Instance.Remote_timedADVWaitIntervalSeconds;
		creditsForTimedAds = RemoteSettingsManager.Instance.Remote_creditsForTimedAds;
		livesForRewardAd = RemoteSettingsManager.Instance.Remote_livesForWatchedADV;
		resurrectionsForRewardAd = RemoteSettingsManager.Instance.Remote_resurrectionsForWatchedADV;
		timeSinceStartUpBeforeAd = RemoteSettingsManager.Instance.Remote_timeSinceStartUpBeforeAd;
		minTimeToWaitAfterAd = RemoteSettingsManager.Instance.Remote_minTimeToWaitAfterAd;
		timeBetweenDoubleAsteriskAd = RemoteSettingsManager.Instance.Remote_timeBetweenDoubleAsteriskAd;
		// Seven values were copied, so seven are added to the shared readiness counter that Start
		// waits on.
		RemoteSettingsManager.Instance.NumberOfRemoteParametersReady += 7;
	}
}
