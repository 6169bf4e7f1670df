/*
 * Exercises the shop, power-ups, reward wheel and rewarded ads in hosted sessions started through
 * ShopSession. ShopSession boots a fresh save directory, can feed remote settings from a JSON
 * file, and accepts the privacy policy so menu buttons respond. PowerUpTests play level 9 along
 * the route scripted in WinLevel9, and ShopTests buy from the store rows. RewardWheelTests spin,
 * redeem and back-date the saved claim time, and RewardedAdTests drive each ad placement with a
 * forced result. Every command goes through ShopSession.Run, which fails the test on any ERROR
 * output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

static class ShopSession
{
	// Boots a fresh session; remote values, when given, come from a settings file as a fetch would.
	public static void Start(string remoteJson = null)
	{
		// The JSON file lives inside the session directory, so the directory is created first;
		// without JSON the variable is set to null, clearing any leftover value.
		string dir = Path.Combine(Path.GetTempPath(), "tilt-shop-" + Path.GetRandomFileName());
		string file = null;
		if (remoteJson != null) {
			Directory.CreateDirectory(dir);
			File.WriteAllText(file = Path.Combine(dir, "remote.json"), remoteJson);
		}
		Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", file);
		// The variable is cleared in finally even if start throws, so a later session never reads
		// this file.
		try { HostGame.Start(dir); } finally { Environment.SetEnvironmentVariable("UNITY_REMOTE_SETTINGS", null); }
		// Accepting the privacy policy here lets every test use the menu buttons straight away.
		Run("click AcceptPrivacyPolicyButton");
	}

	public static string Run(string line)
	{
		string output = HostGame.Exec(line);
		Assert.DoesNotContain("ERROR", output);
		return output;
	}

	public static SaveDataManager Save => SaveDataManager.instance;
	/// <summary>
	/// Both look an object up by name; since Named can yield null, a missing name makes
	/// GetComponent throw.
	/// </summary>
	public static bool Interactable(string name) => HostGame.Named(name).GetComponent<Button>().interactable;
	public static bool Visible(string panel) => HostGame.Named(panel).GetComponent<Panel>().Visible;

	// Level 10 (index 9): up the right column, then left along row 12 onto the end anchor.
	public static void WinLevel9()
	{
		// The tilts and waits are timed from level 9's start point; changing them can miss the end
		// anchor. The final 3 s let the win run.
		foreach (string line in new[] { "tilt 0 1", "wait 1.45", "tilt -1 0", "wait 1", "tilt 0 0", "wait 3" }) Run(line);
	}
}

public class PowerUpTests
{
	[Fact]
	public void ImmortalityWithStockTurnsKillersIntoWallsIsSpentAndMarksTheWinCheated()
	{
		ShopSession.Start();
		ShopSession.Run("call GridManager.SetCurrentLevel 9");
		ShopSession.Run("call GameManager.Play");
		// Six seconds covers the title card and countdown, so the power-up buttons are live.
		ShopSession.Run("wait 6");
		Assert.Equal(1f, HostGame.Named("ImmortalityPowerUp").GetComponent<CanvasGroup>().alpha);
		// Activating immortality pauses play for about 5 s and disables the button; afterwards the
		// one stocked ability is spent and the player takes the lock3 colour.
		ShopSession.Run("click ImmortalityButton");
		ShopSession.Run("wait 1");
		Assert.True(PlayStateManager.instance.pause);
		Assert.False(AbilityManager.instance.immortalityButton.button.interactable);
		ShopSession.Run("wait 4.5");
		Assert.False(PlayStateManager.instance.pause);
		Assert.Equal(0, ShopSession.Save.GetImmortalityAbilitiesAvailable());
		Assert.Equal(1, GameStatisticsManager.GetStatistic("immortalitiesUsed"));
		Assert.Equal(ColorManager.Instance.GetColor("lock3"), HostGame.Named("PlayerRender").GetComponent<MeshRenderer>().material.color);
		// The border killer on the right now blocks instead of killing.
		ShopSession.Run("tilt 1 0");
		ShopSession.Run("wait 1");
		Assert.False(PlayStateManager.instance.player.Dying);
		ShopSession.Run("tilt 0 0");
		ShopSession.WinLevel9();
		// Winning with immortality active records cheatLevel 2 for level 9.
		Assert.Equal(2, ShopSession.Save.localCopyOfData.GetLevelData(9).cheatLevel);
		// The win turned the power-up off, and the button has its use back.
		Assert.Empty(AbilityManager.SelectedAbility);
		Assert.True(AbilityManager.instance.immortalityButton.button.interactable);
	}

	[Fact]
	public void WithoutStockTheInGameShopSellsThePowerUpForCredits()
	{
		ShopSession.Start();
		ShopSession.Run("call GridManager.SetCurrentLevel 9");
		ShopSession.Run("call GameManager.Play");
		ShopSession.Run("wait 6");
		// Removes the one stocked infinite time, so the button opens the in-game shop instead of
		// using it.
		ShopSession.Run("call ShopManager.AddInfiniteTime -1");
		ShopSession.Run("click InfinityButton");
		ShopSession.Run("wait 1");
		Assert.True(ShopSession.Visible("InfinityShopPanel"));
		Assert.True(PlayStateManager.instance.pause);
		// With no credits, the buy button is disabled.
		Assert.False(ShopSession.Interactable("InfinityBuyButton"));
		ShopSession.Run("click CloseInfinityShop");
		ShopSession.Run("call ShopManager.AddCredits 2000");
		ShopSession.Run("wait 1");
		ShopSession.Run("click InfinityButton");
		ShopSession.Run("wait 1");
		// Buying here costs 1500: 2000 − 1500 = 500, and the stock goes from 0 to 1.
		ShopSession.Run("click InfinityBuyButton");
		Assert.Equal(500, ShopManager.CreditsAvailable);
		Assert.Equal(1, ShopSession.Save.GetTimeAbilitiesAvailable());
		ShopSession.Run("click CloseInfinityShop");
		ShopSession.Run("wait 1");
		Assert.False(ShopSession.Visible("InfinityShopPanel"));
		Assert.True(ShopSession.Visible("PlayUI"));
		Assert.False(PlayStateManager.instance.pause);
		Assert.False(AbilityManager.instance.fadeImage.raycastTarget);   // the cleared overlay lets taps through
		// The grid was rebuilt more than once: only live killers still listen for immortality.
		var events = (Dictionary<string, UnityAction>)typeof(EventManager).GetField("events", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var killers = events["activateImmortalityAbility"].GetInvocationList().Select(d => d.Target).OfType<KillerObject>().ToList();
		Assert.NotEmpty(killers);
		Assert.All(killers, k => Assert.True(k));
	}
}

public class ShopTests
{
	[Fact]
	public void CreditButtonsSellTheirTierAfterConfirmationAndAdButtonsReward()
	{
		ShopSession.Start();
		ShopSession.Run("call ShopManager.AddCredits 2000");
		ShopSession.Run("click ShopButton");
		ShopSession.Run("wait 1.5");
		// Instantiated rows carry the (Clone) suffix, which keeps any template row out of the
		// count of five.
		var rows = Object.FindObjectsOfType<StoreItem>().Where(i => i.name == "StoreItem(Clone)").ToList();
		Assert.Equal(5, rows.Count);
		StoreItem time = rows.Single(r => r.itemTitleText.text == LocalizationManager.Instance.GetLocalizedValue("infiniteTimeTitle"));
		// Buttons under the time row's buttonsParent; the first tier costs 1500, shown with a
		// thousands separator.
		var buttons = Object.FindObjectsOfType<StoreItemButton>().Where(b => b.transform.parent == time.buttonsParent).ToArray();
		Assert.Equal(2, buttons.Length);
		Assert.Equal(1500, buttons[0].value);
		Assert.Contains("1,500", buttons[0].buttonText.text);
		Assert.Equal("1", time.itemOwnedQuantityText.text);
		// Too few credits for the second tier: confirming takes nothing.
		buttons[1].button.onClick.Invoke();
		ShopSession.Run("wait 1.5");
		ShopSession.Run("click ConfirmPurchaseButton");
		Assert.Equal(2000, ShopManager.CreditsAvailable);
		ShopSession.Run("wait 1.5");
		buttons[0].button.onClick.Invoke();
		ShopSession.Run("wait 1.5");
		Assert.True(ShopSession.Visible("PurchaseConfirmationPanel"));
		Assert.Equal(1, ShopSession.Save.GetTimeAbilitiesAvailable());
		ShopSession.Run("click ConfirmPurchaseButton");
		ShopSession.Run("wait 1.5");
		Assert.False(ShopSession.Visible("PurchaseConfirmationPanel"));
		Assert.Equal(500, ShopManager.CreditsAvailable);
		Assert.Equal(2, ShopSession.Save.GetTimeAbilitiesAvailable());
		Assert.Equal("2", time.itemOwnedQuantityText.text);
		Assert.Equal("500", HostGame.Named("ShopCredits").GetComponent<Text>().text);
		// The life row's ad button gives a life; a real-money purchase is answered unpaid.
		ShopSession.Run("click AdButton(Clone) 0");
		Assert.Equal(16, LivesManager.LivesAvailable);
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		// The real-money purchase comes back unpaid, so credits stay at 500.
		ShopSession.Run("click BuyCreditsButton");
		Assert.Equal(500, ShopManager.CreditsAvailable);
	}
}

public class RewardWheelTests
{
	[Fact]
	public void SpinRedeemSecondSpinByAdThenTheWaitIsSavedAndEnds()
	{
		ShopSession.Start();
		ShopSession.Run("click RewardButton");
		ShopSession.Run("wait 1.5");
		var reward = HostGame.Find<RewardManager>();
		// The remote odds and ranges land on their own entries; the life entry keeps the scene's.
		var odds = reward.rewardProbabilities.ToDictionary(r => r.type, r => (r.probability, r.minRewardValue, r.maxRewardValue));
		// The life entry keeps the scene's odds and range, while the revive entry takes its values
		// from the remote settings.
		Assert.Equal((10f, 1, 5), odds[ItemTypes.LIFE]);
		Assert.Equal((18f, 1, 3), odds[ItemTypes.REVIVE]);
		// Sums every kind of prize before and after redeeming, so the payout can be checked
		// without knowing which prize came up.
		int before = ShopManager.CreditsAvailable + LivesManager.LivesAvailable + ShopSession.Save.GetReviveAbilitiesAvailable()
			+ ShopSession.Save.GetTimeAbilitiesAvailable() + ShopSession.Save.GetImmortalityAbilitiesAvailable();
		Assert.Null(HostGame.Named("SecondRewardButton"));
		ShopSession.Run("click SpinButton");
		int prize = int.Parse(reward.rewardQuantityText.text);
		Assert.Contains(reward.rewardTypeText.text, new[] { "asteriskShopTitle", "immortalityTitle", "infiniteTimeTitle", "lifeTitle", "resurrectionTitle" }
			.Select(LocalizationManager.Instance.GetLocalizedValue));
		// The prize quantity lies between 1 and 300 whatever its kind.
		Assert.InRange(prize, 1, 300);
		ShopSession.Run("click RedeemButton");
		int after = ShopManager.CreditsAvailable + LivesManager.LivesAvailable + ShopSession.Save.GetReviveAbilitiesAvailable()
			+ ShopSession.Save.GetTimeAbilitiesAvailable() + ShopSession.Save.GetImmortalityAbilitiesAvailable();
		Assert.Equal(before + prize, after);
		Assert.Null(HostGame.Named("RedeemButton"));   // redeemed once: the reveal closed
		// Redeeming saves the claim time as now, which starts the wait and disables the spin
		// button.
		Assert.True((DateTime.Now - ShopSession.Save.GetLastRewardClaimed()).TotalSeconds < 5);
		ShopSession.Run("wait 0.1");
		Assert.False(ShopSession.Interactable("SpinButton"));
		// The second spin is paid by an ad, once.
		ShopSession.Run("click SecondRewardButton");
		Assert.False(reward.secondRewardButton.gameObject.activeSelf);
		Assert.False(reward.secondRewardButton.interactable);
		// The ad watch is recorded in PlayerPrefs as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("secondRewardRouletteAdWatched"));
		// The wait (the remote default, four hours) is over.
		ShopSession.Save.SaveLastRewardClaimed(DateTime.Now.AddSeconds(-14401));
		ShopSession.Run("wait 0.1");
		Assert.True(ShopSession.Interactable("SpinButton"));
		ShopSession.Run("click SpinButton");
		Assert.True(reward.secondRewardButton.interactable);
	}
}

public class RewardedAdTests
{
	/// <summary>
	/// Zero waits let the timed ad and the double-credits offer appear straight after the first
	/// win.
	/// </summary>
	const string NoAdWaits = "{\"adv_time_since_startup_before_timedAD\": 0, \"adv_min_time_to_wait_after_ad_before_timedAD\": 0, "
		+ "\"timedADV_wait_interval_seconds\": 0, \"adv_time_between_double_asterisk_offer\": 0}";

	[Fact]
	public void AWinOffersDoubleCreditsAndTheTimedAdPaysBeforeTheNextLevel()
	{
		ShopSession.Start(NoAdWaits);
		// Wins the first level, paying 300 credits and showing the double-credits offer.
		foreach (string line in new[] { "call GameManager.Play", "wait 5", "touch 5 9", "wait 0.1", "release", "wait 3",
			"tilt 0 1", "wait 2", "tilt 0 0", "wait 6" }) ShopSession.Run(line);
		Assert.Equal(300, ShopSession.Save.GetCreditsAvailable());
		Assert.True(HostGame.Named("DoubleCreditsButton").activeSelf);
		// Doubling takes the balance from 300 to 600, after which the button is gone.
		ShopSession.Run("click DoubleCreditsButton");
		Assert.Equal(600, ShopSession.Save.GetCreditsAvailable());
		Assert.Null(HostGame.Named("DoubleCreditsButton"));
		ShopSession.Run("wait 0.5");
		// Continue plays the timed ad, which adds 100 (600 → 700) and moves on to level 1.
		ShopSession.Run("click ContinueButton");
		ShopSession.Run("wait 3");
		Assert.Equal(700, ShopSession.Save.GetCreditsAvailable());
		Assert.Equal(1, GridManager.Instance.GetCurrentLevel());
	}

	[Fact]
	public void EachPlacementGivesItsRewardAndASkippedOrFailedAdNothing()
	{
		ShopSession.Start();
		var ads = HostGame.Find<AdsManager>();
		string[] placements = { "lifeAd", "reloadLivesad", "buyrevivead", "reviverewardad", "timedAd", "livesrewardad" };
		// Lives drop from 15 to 5, so every life reward shows in the count.
		ShopSession.Run("call ShopManager.AddLives -10");
		// Every placement is shown as Skipped and then as Failed; none pays out and showingAd ends
		// false each time, so lives stay 5, credits and revives 0, and the game stays in the menu.
		foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed }) {
			Advertisement.NextResult = result;
			foreach (string placement in placements) {
				HostGame.Exec("call AdsManager.ShowAd " + placement);
				Assert.False(ads.showingAd);
			}
		}
		Assert.Equal(5, LivesManager.LivesAvailable);
		Assert.Equal(0, ShopSession.Save.GetCreditsAvailable());
		Assert.Equal(0, ShopSession.Save.GetReviveAbilitiesAvailable());
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		// With Finished results, lifeAd adds 1 (6) and reloadLivesad adds 5 (11), then 4 more on
		// the second call (15). buyrevivead gives one revive, timedAd pays 100 credits, and
		// livesrewardad adds 5 (20).
		Advertisement.NextResult = ShowResult.Finished;
		ShopSession.Run("call AdsManager.ShowAd lifeAd");
		Assert.Equal(6, LivesManager.LivesAvailable);
		ShopSession.Run("call AdsManager.ShowAd reloadLivesad");
		Assert.Equal(11, LivesManager.LivesAvailable);
		ShopSession.Run("call AdsManager.ShowAd reloadLivesad");
		Assert.Equal(15, LivesManager.LivesAvailable);
		ShopSession.Run("call AdsManager.ShowAd buyrevivead");
		Assert.Equal(1, ShopSession.Save.GetReviveAbilitiesAvailable());
		Assert.False(ads.showingAd);
		ShopSession.Run("call AdsManager.ShowAd timedAd");
		Assert.Equal(100, ShopSession.Save.GetCreditsAvailable());
		ShopSession.Run("call AdsManager.ShowAd livesrewardad");
		Assert.Equal(20, LivesManager.LivesAvailable);
		// livesrewardad is the one placement that leaves the menu for play.
		Assert.Equal(StateID.PlayStateID, GameManager.CurrentStateID);
	}
}
