/*
 * Checks the game's outside services in a hosted session: saved statistics and achievement
 * reporting, leaderboard calls, reminder notifications, the rate prompt, social link buttons and
 * remote tunables. Helpers read achievement state through Social.LoadAchievements and flip the
 * social manager's sign-in flag by reflection, so one session can exercise both signed-in and
 * signed-out behaviour. Command output comes back as one concatenated string that the tests search
 * for log lines. Remote tunables are checked three ways: defaults at start, an update through
 * RemoteSettings, and a settings file read at the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Assets.SimpleAndroidNotifications;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServicesTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-services-" + Path.GetRandomFileName());

	/// <summary>
	/// Unlike the play tests' helper, this one does not reject ERROR output; it joins each
	/// command's output in order for the caller to search.
	/// </summary>
	static string Run(params string[] lines) => string.Concat(lines.Select(HostGame.Exec));

	// Plays the first level to its win, as host/example.txt does.
	static void WinFirstLevel() => Run("click AcceptPrivacyPolicyButton", "call GameManager.Play", "wait 5", "touch 5 9", "wait 0.1",
		"release", "wait 3", "tilt 0 1", "wait 2", "tilt 0 0", "wait 3");

	/// <summary>
	/// Returns whether the achievement with this id is completed, relying on the LoadAchievements
	/// callback having run before it returns; otherwise the answer is false.
	/// </summary>
	static bool Completed(string id)
	{
		bool done = false;
		Social.LoadAchievements(a => done = a.Any(x => x.id == id && x.completed));
		return done;
	}

	/// <summary>
	/// Sets SocialManager's AutenticationSuccess property by reflection, switching between
	/// signed-in and signed-out behaviour without any sign-in flow.
	/// </summary>
	static void SignedIn(bool yes) => typeof(SocialManager).GetProperty("AutenticationSuccess").SetValue(SocialManager.Instance, yes);

	[Fact]
	public void WinRaisesSavedStatisticsAndReportsAchievementsOnce()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		WinFirstLevel();
		// One win raises timesWon and maxUnlockedLevel to 1 and completes the first-win
		// achievement.
		Assert.Equal(1, GameStatisticsManager.GetStatistic("timesWon"));
		Assert.Equal(1, GameStatisticsManager.GetStatistic("maxUnlockedLevel"));
		Assert.True(Completed(GPGSIds.achievement_off_to_a_good_start));
		Assert.Contains("Achievements UI shown", Run("call AchievementManager.ShowAchievementsUI"));

		// Replaying the first level keeps the highest unlocked level; the complete achievement is not reported again.
		string replay = Run("call GridManager.SetCurrentLevel 0", "call GridManager.SetCurrentLevelDataOnWin");
		// Setting level 0 and calling the win bookkeeping directly counts a second win without
		// playing the level.
		Assert.Equal(2, GameStatisticsManager.GetStatistic("timesWon"));
		Assert.Equal(1, GameStatisticsManager.GetStatistic("maxUnlockedLevel"));
		Assert.DoesNotContain(GPGSIds.achievement_off_to_a_good_start, replay);
		// The incremental achievement reports its running count, here 2 wins.
		Assert.Contains("Reporting progress 2 for achievement " + GPGSIds.achievement_veteran, replay);

		// Restarting on the same directory shows that the count of 2 was saved to disk.
		HostGame.Start(dir);
		Assert.Equal(2, GameStatisticsManager.GetStatistic("timesWon"));
	}

	[Fact]
	public void StatisticsAreFrozenInTheEditorAndUnreportedWithoutSignIn()
	{
		HostGame.Start(NewDir());
		// In the editor state, incrementing a statistic leaves it at 0.
		Run("call GameManager.Edit", "wait 1");
		AchievementManager.IncrementStatistic("reviveUsed");
		Assert.Equal(0, GameStatisticsManager.GetStatistic("reviveUsed"));

		Run("call GameManager.Quit");
		// Signed out, the statistic still counts but the achievement is not completed; signing in
		// and counting once more completes it.
		SignedIn(false);
		AchievementManager.IncrementStatistic("reviveUsed");
		Assert.Equal(1, GameStatisticsManager.GetStatistic("reviveUsed"));
		Assert.False(Completed(GPGSIds.achievement_stay_a_little_longer));
		SignedIn(true);
		AchievementManager.IncrementStatistic("reviveUsed");
		Assert.True(Completed(GPGSIds.achievement_stay_a_little_longer));
	}

	[Fact]
	public void AchievementsUnlockOnlyWhenTheirConditionsHold()
	{
		HostGame.Start(NewDir());
		// Relies on the first achievement's only condition being timesWon >= 1; the added
		// reviveUsed condition must also hold before it completes.
		Achievement start = AchievementManager.Instance.achievements[0];   // timesWon >= 1
		start.conditions.Add(new Condition { statistic = "reviveUsed", function = Function.GREATEREQUAL, quantity = 1 });
		Run("call AchievementManager.IncrementStatistic timesWon");
		// Progress is reported after two wins, but the achievement stays incomplete while
		// reviveUsed is still 0.
		Assert.Contains("Reporting progress 50 for achievement " + start.achievementID, Run("call AchievementManager.IncrementStatistic timesWon"));
		Assert.False(Completed(start.achievementID));   // timesWon past its target does not make up for reviveUsed

		start.conditions.RemoveAt(1);
		// With timesWon > 3 as the only condition, the third win leaves the achievement open and
		// the fourth completes it.
		start.conditions[0] = new Condition { statistic = "timesWon", function = Function.GREATER, quantity = 3 };
		Run("call AchievementManager.IncrementStatistic timesWon");
		Assert.False(Completed(start.achievementID));   // 3 is not above 3
		Run("call AchievementManager.IncrementStatistic timesWon");
		Assert.True(Completed(start.achievementID));
	}

	[Fact]
	public void LeaderboardReportsListsAndShowsScoresOnlyWhenSignedIn()
	{
		HostGame.Start(NewDir());
		SignedIn(false);
		// Signed out, reporting, fetching and showing print nothing but the command echoes, which
		// begin with "> ".
		string signedOut = Run("call LeaderboardManager.ReportScore 500 board", "call LeaderboardManager.GetScore board", "call LeaderboardManager.ShowLeaderBoard");
		SignedIn(true);
		// Signed in, the 1200 score on "board" is the only one listed for that board, since 900
		// went to another board.
		string output = Run("call LeaderboardManager.ReportScore 1200 board", "call LeaderboardManager.ReportScore 900 other",
			"call LeaderboardManager.GetScore board", "click LeaderboardButton");
		Assert.All(signedOut.Split('\n', StringSplitOptions.RemoveEmptyEntries), line => Assert.StartsWith("> ", line));   // nothing but the echoes
		Assert.Contains("Got 1 scores", output);
		Assert.Contains("\tlocal 1200 ", output);
		Assert.Contains("Leaderboard UI shown", output);
	}

	[Fact]
	public void RemindersAreScheduledWhenPutAwayAndClearedWhenBack()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		// At start the notification service already has its opened-notification handler set.
		Assert.Equal("HandleNotificationOpened", OneSignal.Initialized.notificationOpenedDelegate.Method.Name);

		// With five lives missing, putting the app away schedules no reminder; with a sixth
		// missing it schedules the lives reminder.
		Run("call LivesManager.AddLives -5", "pause true");   // five missing: no reminder
		Assert.Empty(NotificationManager.Scheduled);
		Run("pause false", "call LivesManager.AddLives -1", "pause true");
		NotificationParams lives = Assert.Single(NotificationManager.Scheduled);
		Assert.Equal((1, TimeSpan.FromSeconds(6 * 600), "Lives refilled"), (lives.Id, lives.Delay, lives.Title));

		// Spinning the reward wheel and putting the app away schedules the daily reward reminder;
		// regaining focus had cleared the lives reminder, so only this one remains.
		Run("pause false", "click AcceptPrivacyPolicyButton", "click RewardButton", "wait 1", "click SpinButton", "pause true", "pause false");
		NotificationParams reward = Assert.Single(NotificationManager.Scheduled);   // the lives reminder cleared on focus
		Assert.Equal((2, TimeSpan.FromSeconds(14400), "Daily reward"), (reward.Id, reward.Delay, reward.Title));

		HostGame.Start(dir);   // the next session: cancelled at start, then the time left
		reward = Assert.Single(NotificationManager.Scheduled);
		// The range allows for the time that passed since the spin, leaving the delay just under
		// the full 14400 seconds.
		Assert.InRange(reward.Delay.TotalSeconds, 14000, 14400);
	}

	[Fact]
	public void WinAnimationShowsTheRatePrompt()
	{
		HostGame.Start(NewDir());
		WinFirstLevel();
		// The rate box has not shown yet at the win; it appears after 3 more seconds of the win
		// animation and counts each showing.
		Assert.Equal(0, RateBox.Instance.ShowCount);
		Assert.Contains("Rate box shown", Run("wait 3"));
		Assert.Equal(1, RateBox.Instance.ShowCount);
	}

	[Fact]
	public void SocialLinksOpenTheirAddresses()
	{
		HostGame.Start(NewDir());
		// The privacy link is clicked before accepting the policy; then the credits screen's
		// social buttons are clicked, and each click must print its address.
		string output = Run("click PrivacyPolicyLink", "click AcceptPrivacyPolicyButton", "click OptionsButton", "wait 1", "click CreditsButton", "wait 1",
			"click TwitterButton", "click FacebookButton", "click InstagramButton", "click WebsiteButton", "click TermsOfUseButton");
		foreach (string url in new[] { "twitter.com/valdeviogame", "facebook.com/TaldeRen/", "instagram.com/talderen/",
			"talderen.com/portfolio/project-loading-arcade-puzzle-game/", "talderen.com/terms-of-use/", "talderen.com/privacy-cookie-policy/" })
			Assert.Contains(url, output);
		Assert.DoesNotContain("ERROR", output);
	}

	/// <summary>
	/// Remote keys in the order the Remote_ properties are declared; Tunables depends on that order
	/// to match values by index. There are 53 keys, matching the ready count asserted below.
	/// </summary>
	const string Keys = "resurrections_for_watched_ADV lives_for_watched_ADV timedADV_wait_interval_seconds timedADV_credits_added "
		+ "adv_time_since_startup_before_timedAD adv_min_time_to_wait_after_ad_before_timedAD adv_time_between_double_asterisk_offer "
		+ "lives_recharge_totalseconds lives_recharge_tank_capacity first_launch_lives slowDown_areas_velocity speed_areas_velocity "
		+ "winZone_distance winZone_time revive_min_time_granted revive_time_for_each_node reward_timer_totalseconds "
		+ "reward_credits_probability reward_credits_minReward reward_credits_maxReward reward_resurrection_probability "
		+ "reward_resurrection_minReward reward_resurrection_maxReward reward_infTime_probability reward_infTime_minReward "
		+ "reward_infTime_maxReward reward_immortality_probability reward_immortality_minReward reward_immortality_maxReward "
		+ "shop_life_tier1_quantity shop_life_tier2_quantity shop_life_outside_tier_quantity shop_life_tier1_price shop_life_tier2_price "
		+ "shop_life_outside_tier_price shop_revive_tier1_quantity shop_revive_tier2_quantity shop_revive_outside_tier_quantity "
		+ "shop_revive_tier1_price shop_revive_tier2_price shop_revive_outside_tier_price shop_time_tier1_quantity shop_time_tier2_quantity "
		+ "shop_time_outside_tier_quantit shop_time_tier1_price shop_time_tier2_price shop_time_outside_tier_price "
		+ "shop_immortality_tier1_quantity shop_immortality_tier2_quantity shop_immortality_outside_tier_quantity "
		+ "shop_immortality_tier1_price shop_immortality_tier2_price shop_immortality_outside_tier_price";

	// Every Remote_ tunable, in declaration order (the order of Keys).
	static List<double> Tunables() => typeof(RemoteSettingsManager).GetProperties().Where(p => p.Name.StartsWith("Remote_"))
		.Select(p => Convert.ToDouble(p.GetValue(RemoteSettingsManager.Instance))).ToList();

	[Fact]
	public void RemoteValuesReplaceTheDefaultsAtStartOrOnUpdate()
	{
		string[] keys = Keys.Split(' ');
		// Key i gets the value i + 2, so each tunable is distinct and nonzero. For example, the
		// first key gets 2, winZone_time (14th) gets 15, first_launch_lives (10th) gets 11,
		// reward_timer_totalseconds (17th) gets 18 and shop_time_outside_tier_price (47th) gets
		// 48.
		var values = keys.Select((k, i) => (k, v: (object)(i + 2))).ToDictionary(x => x.k, x => x.v);
		List<double> expected = keys.Select((k, i) => (double)(i + 2)).ToList();

		HostGame.Start(NewDir());
		var rs = RemoteSettingsManager.Instance;
		// All 53 keys count as ready at start from the defaults alone.
		Assert.Equal(53, rs.NumberOfRemoteParametersReady);
		Assert.Equal((1f, 15, 14400), (rs.Remote_winZoneTime, LivesManager.LivesAvailable, HostGame.Find<RewardTimerManager>().TotalSecondsToWait));
		// An update through RemoteSettings replaces every tunable at once and leaves the ready
		// count at 53.
		RemoteSettings.SetValues(values);
		Assert.Equal(expected, Tunables());
		Assert.Equal(53, rs.NumberOfRemoteParametersReady);

		string file = Path.Combine(Path.GetTempPath(), "tilt-remote-" + Path.GetRandomFileName() + ".json");
		File.WriteAllText(file, JsonSerializer.Serialize(values));
		// The settings file is read at start through this environment variable; clearing it in
		// finally keeps it from leaking into later sessions.
		Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", file);
		try {
			HostGame.Start(NewDir());
		} finally {
			Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", null);
		}
		Assert.Equal(expected, Tunables());
		Assert.Equal(53, RemoteSettingsManager.Instance.NumberOfRemoteParametersReady);
		// Start-time values fed from remote keys: win time 15, starting lives 11, reward wait 18 s
		// and the time power-up's outside-tier price 48, as traced from the i + 2 values.
		Assert.Equal((15f, 11, 18), (GameManager.Instance.winTime, LivesManager.LivesAvailable, HostGame.Find<RewardTimerManager>().TotalSecondsToWait));
		Assert.Equal(48, HostGame.Find<StoreItemsManager>().GetTier(ItemTypes.TIME, Tier.OUTSIDE_TIER).price);
		// The reward wheel still spins and pays out with these remote odds and ranges.
		Assert.Contains("The reward gained", Run("click AcceptPrivacyPolicyButton", "click RewardButton", "wait 1", "click SpinButton"));
	}
}
