/*
 * Drives deaths, revives and the lives count in the hosted scene. DieAndReviveTests plays fixed
 * levels with scripted tilts to die on a killer or run out of time. It then checks refusing the
 * revive, using a stocked revive and watching a reward ad, along with the life each path spends or
 * gives back. LivesRefillTests seed remote settings or a past timer start. They check that play is
 * refused at zero lives and that the refill timer counts wall-clock time, including time while the
 * game was closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// Dying and reviving, and lives and their refill, driven through the host's scene.
public class DieAndReviveTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-lives-" + Path.GetRandomFileName());

	static Player Player => HostGame.Find<PlayStateManager>().player;

	// Plays the level from its tutorial to the end of the 3-2-1 countdown.
	static void PlayLevel(int level)
	{
		// The level is set before Play so that play opens on it.
		HostGame.Exec("call GridManager.SetCurrentLevel " + level);
		HostGame.Exec("call GameManager.Play");
		// After the intro wait, a tap dismisses the tutorial and the last wait covers the
		// countdown.
		foreach (string line in new[] { "wait 5", "touch 5 9", "wait 0.1", "release", "wait 3" })
			HostGame.Exec(line);
	}

	// Level 1: up past distanceForRevive, then right into the killer column at x=5.
	static void DieOnKiller()
	{
		foreach (string line in new[] { "tilt 0 1", "wait 0.6", "tilt 1 0", "wait 1", "tilt 0 0" })
			HostGame.Exec(line);
	}

	[Fact]
	public void KillerDeathSpendsALifeThenRefusalRestartsAndStockRevives()
	{
		HostGame.Start(NewDir());
		// Stocks one revive, which is used on the second death.
		HostGame.Exec("call ShopManager.AddRevive 1");
		PlayLevel(1);
		DieOnKiller();
		Assert.True(Player.Dying);
		// The death spends one of the 15 first-run lives.
		Assert.Equal(14, LivesManager.LivesAvailable);
		Assert.Equal(LocalizationManager.Instance.GetLocalizedValue("killerDeath"), Player.deathReason.text);
		HostGame.Exec("wait 2");
		Assert.Contains("(revive offered)", HostGame.Exec("show"));

		// Refusing restarts the level with the full 60 on the clock and takes no further life.
		HostGame.Exec("call EventManager.TriggerEvent refuseRevive");
		HostGame.Exec("wait 1");
		Assert.False(Player.Dying);
		Assert.Contains("scale (0.10, 0.10)", HostGame.Exec("show"));
		Assert.Equal("60", HostGame.Find<CountDown>().countDownText.text);
		Assert.Equal(14, LivesManager.LivesAvailable);

		HostGame.Exec("wait 3");
		DieOnKiller();
		Assert.Equal(13, LivesManager.LivesAvailable);
		// Using the stocked revive (ability 3) gives back the life just spent, 13 to 14. It also
		// uses up the stock and resumes the countdown.
		HostGame.Exec("call AbilityManager.SetAbility 3");
		HostGame.Exec("wait 1.5");
		Assert.False(Player.Dying);
		Assert.Equal(14, LivesManager.LivesAvailable);
		Assert.Equal(0, ShopManager.ReviveAbilityAvailable);
		Assert.True(HostGame.Find<CountDown>().Counting);
		Assert.Contains("HUDPanel", HostGame.Exec("show"));
	}

	[Fact]
	public void TimeDeathRevivedByAdGetsTheMinimumTimeThenLowFillGetsNoOffer()
	{
		HostGame.Start(NewDir());
		// Level 7: a 30 s corridor with no tutorial; a short tilt right fills it past 30 %.
		HostGame.Exec("call GridManager.SetCurrentLevel 7");
		HostGame.Exec("call GameManager.Play");
		// The last wait outlasts the 30 s clock, so the player dies of time with a revive offered.
		foreach (string line in new[] { "wait 5", "tilt 1 0", "wait 0.4", "tilt 0 0", "wait 31" })
			HostGame.Exec(line);
		Assert.Equal(LocalizationManager.Instance.GetLocalizedValue("timeDeath"), Player.deathReason.text);
		Assert.True(Player.deathAnimator.GetBool("revive"));
		Assert.Equal(14, LivesManager.LivesAvailable);

		// The reward ad revives: the life comes back, 14 to 15, and the clock restarts at 5.
		HostGame.Exec("call AdsManager.ShowAd reviverewardad");
		HostGame.Exec("wait 2");
		Assert.False(Player.Dying);
		Assert.Equal(15, LivesManager.LivesAvailable);
		Assert.Equal("5", HostGame.Find<CountDown>().countDownText.text);

		// Halved by the revive, the fill is now below distanceForRevive.
		HostGame.Exec("wait 5");
		// When those 5 s run out, no revive is offered. After the death animation the level
		// restarts at 30 with one life fewer.
		Assert.True(Player.Dying);
		Assert.False(Player.deathAnimator.GetBool("revive"));
		HostGame.Exec("wait 2");
		Assert.False(Player.Dying);
		Assert.Equal(14, LivesManager.LivesAvailable);
		Assert.Equal("30", HostGame.Find<CountDown>().countDownText.text);
	}
}

public class LivesRefillTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-lives-" + Path.GetRandomFileName());

	/// <summary>
	/// The first lives label: the count, followed by a smaller /15 cap.
	/// </summary>
	static string Label => HostGame.Find<LivesManager>().livesText[0].text;

	[Fact]
	public void OutOfLivesRefusesPlayUntilTheTimerRefills()
	{
		string dir = NewDir();
		Directory.CreateDirectory(dir);
		string remote = Path.Combine(dir, "remote.json");
		// Lives recharge after 1 s, and a first launch gets 0 lives.
		File.WriteAllText(remote, "{\"lives_recharge_totalseconds\": 1, \"first_launch_lives\": 0}");
		Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", remote);
		try {
			HostGame.Start(dir);
		} finally {
			// The variable is cleared in finally so later starts use the default settings even if
			// Start throws.
			Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", null);
		}
		Assert.Equal("0<size=14>/15</size>", Label);                 // a first run below the cap
		Assert.NotNull(HostGame.Named("RechargeNowButton"));
		HostGame.Exec("click AcceptPrivacyPolicyButton");
		// With zero lives Play is refused: the state stays the menu and the out-of-lives panel
		// opens.
		HostGame.Exec("click PlayButton");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.Contains("OutOfLivesPanel", HostGame.Exec("show"));

		// The wait is real time, as the timer's start is a clock time.
		var clock = Stopwatch.StartNew();
		// Polls for up to 5 s of wall-clock time until the 1 s recharge adds the first life.
		while (LivesManager.LivesAvailable == 0 && clock.Elapsed.TotalSeconds < 5)
			HostGame.Exec("wait 0.1");
		Assert.Equal("1<size=14>/15</size>", Label);
		// With a life back, GoToGame enters play and closes the panel.
		HostGame.Exec("call LivesManager.GoToGame");
		Assert.Equal(StateID.PlayStateID, GameManager.CurrentStateID);
		Assert.DoesNotContain("OutOfLivesPanel", HostGame.Exec("show"));
	}

	[Fact]
	public void RefillCountsTheTimeTheGameWasClosedAndAdsRefill()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		// 15 minus 3 leaves 12.
		HostGame.Exec("call LivesManager.AddLives -3");
		// Closed for two waits of the default 600 s and a half.
		PlayerPrefs.SetString("livesTimerStart", DateTime.UtcNow.AddSeconds(-1500).Ticks.ToString());
		HostGame.Start(dir);
		// 1500 s holds two full 600 s waits, so 12 + 2 = 14, and the remaining 300 s keeps the
		// timer running.
		Assert.Equal(14, LivesManager.LivesAvailable);
		Assert.True(HostGame.Find<LivesManager>().livesTimer.TimerRunning);

		// Recharging now fills the lives to 15, removes the button and stops the timer.
		HostGame.Exec("click RechargeNowButton");
		HostGame.Exec("wait 0.1");
		Assert.Equal(15, LivesManager.LivesAvailable);
		Assert.Null(HostGame.Named("RechargeNowButton"));
		Assert.False(HostGame.Find<LivesManager>().livesTimer.TimerRunning);

		// Down to 0, Play opens the out-of-lives panel, where the ad button grants
		// livesForRewardAd lives and goes straight to play.
		HostGame.Exec("call LivesManager.AddLives -15");
		HostGame.Exec("click AcceptPrivacyPolicyButton");
		HostGame.Exec("click PlayButton");
		HostGame.Exec("click LivesAdButton");
		Assert.Equal(AdsManager.instance.livesForRewardAd, LivesManager.LivesAvailable);
		Assert.Equal(StateID.PlayStateID, GameManager.CurrentStateID);
	}
}
