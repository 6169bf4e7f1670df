/*
 * Drives a hosted game session with text commands (call, wait, tilt, touch, release, click, key)
 * and checks play-state behaviour. It covers the title card and 3-2-1 countdown, and grid pieces
 * that change speed, collect, bounce, unlock or kill. It also covers the win payout and level
 * unlock, the last level's end screen, pause, quit and back navigation, and touch-hold
 * recalibration. Each test boots a fresh session in a new temporary directory, so saved data never
 * carries over unless a test restarts on the same path. Shared helpers read HUD text back as
 * numbers and step game time in small waits until a state is reached, failing the test if it never
 * is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing a level, its grid pieces, the win, pause and quit, recalibration.
public class PlayTests
{
	/// <summary>
	/// A random file name makes every session directory unique; reusing the same path restarts onto
	/// the same saved data, as the win and pause tests do.
	/// </summary>
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-play-" + Path.GetRandomFileName());
	/// <summary>
	/// Each command's output is checked for the word ERROR, so a rejected or failing command fails
	/// the test at the line that issued it.
	/// </summary>
	static void Run(params string[] lines) { foreach (var l in lines) Assert.DoesNotContain("ERROR", HostGame.Exec(l)); }
	/// <summary>
	/// Looked up on every access rather than cached, so it follows the PlayStateManager of
	/// whichever session is currently running after a restart.
	/// </summary>
	static PlayStateManager Psm => HostGame.Find<PlayStateManager>();
	static Transform Player => Psm.player.transform;
	/// <summary>
	/// Localized values hold line breaks as a backslash followed by n; replacing them lets a value
	/// be compared with on-screen text that holds real newlines.
	/// </summary>
	static string Loc(string key) => LocalizationManager.Instance.GetLocalizedValue(key).Replace("\\n", "\n");
	static int Stat(string key) => GameStatisticsManager.GetStatistic(key);
	/// <summary>
	/// Parses the on-screen countdown text, so it throws if that text is not a plain integer.
	/// </summary>
	static int Clock() => int.Parse(HostGame.Find<CountDown>().countDownText.text);
	/// <summary>
	/// The fill text ends in a percent sign, which is trimmed before parsing, so "37%" reads as 37.
	/// </summary>
	static int Fill() => int.Parse(HostGame.Find<PercentageManager>().percentageText.text.TrimEnd('%'));

	// From the menu into level `level`, tapping past a tutorial, until play runs.
	static void Play(int level)
	{
		Run("call GridManager.SetCurrentLevel " + level, "call GameManager.Play");
		// Steps 0.1 s at a time for at most 150 rounds (about 15 s of game time) while play is
		// paused. Whenever a Tutorial is present, a tap at (5, 9) dismisses it, and the final
		// assert fails the test if play never started.
		for (int i = 0; i < 150 && Psm.pause; i++) {
			if (HostGame.Find<Tutorial>() != null) Run("touch 5 9", "wait 0.1", "release");
			Run("wait 0.1");
		}
		Assert.False(Psm.pause);
	}

	// Steps until the condition holds (at most `seconds`).
	static void Until(Func<bool> done, float seconds)
	{
		// Polls every 0.05 s, so the limit is seconds × 20 steps; for example 4 seconds allows 80
		// waits. The condition is checked once more after the loop so a timeout fails at the
		// assert.
		for (int i = 0; i < seconds * 20 && !done(); i++) Run("wait 0.05");
		Assert.True(done());
	}

	[Fact]
	public void PlayShowsTheTitleCardCountsDownThenTiltGrowsThePlayer()
	{
		HostGame.Start(NewDir());
		// Half a second in, the title card is up on winPanel and play is still paused.
		Run("call GridManager.SetCurrentLevel 3", "call GameManager.Play", "wait 0.5");
		Assert.Equal(StateID.PlayStateID, GameManager.CurrentStateID);
		Assert.True(Psm.winPanel.Visible);
		Assert.Equal(Loc("levelTitle3"), Psm.levelNameText.text);
		var shown = new List<string>();
		// Samples the countdown text every 0.05 s for up to 8 s, recording each distinct non-empty
		// value once, so the assert below checks both which texts appear and their order.
		for (int i = 0; i < 160 && Psm.pause; i++) {
			Run("wait 0.05");
			if (Psm.startCountDownText.text != "" && !shown.Contains(Psm.startCountDownText.text)) shown.Add(Psm.startCountDownText.text);
		}
		Assert.Equal(new[] { Loc("321CountDown1"), Loc("321CountDown2"), Loc("321CountDown3") }, shown);
		Assert.True(Psm.panel.Visible && HostGame.Find<CountDown>().Counting);
		int clock = Clock(), fill = Fill();
		// The range allows for the clock having ticked once by the time play resumed.
		Assert.InRange(clock, 44, 45);                        // the level's 45 s
		// Tilting right for 1.5 s must grow the player's x scale and raise the fill by more than
		// 20 points while the clock ticks down.
		Run("tilt 0.2 0", "wait 1.5", "tilt 0 0");
		Assert.InRange(Player.localScale.x, 1.5f, 5.5f);
		Assert.True(Fill() > fill + 20, fill + " -> " + Fill());
		Assert.True(Clock() < clock);
	}

	[Fact]
	public void TheCountdownCancelsToTheMenuByButtonOrBackKey()
	{
		HostGame.Start(NewDir());
		// At 4.3 s the title card is over and the countdown's cancel buttons are showing.
		Run("call GridManager.SetCurrentLevel 3", "call GameManager.Play", "wait 4.3");
		Assert.True(Psm.startCountDownButtons.Visible);
		Run("click CancelCountDownButton", "wait 2.5");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.True(Psm.pause);
		// The escape key takes the same path as the cancel button: back to the menu with play
		// paused and both the countdown buttons and the HUD panel hidden.
		Run("call GameManager.Play", "wait 4.3", "key escape", "wait 2.5");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.True(Psm.pause && !Psm.startCountDownButtons.Visible && !Psm.panel.Visible);
	}

	[Fact]
	public void ZonesChangeSpeedAsterisksAreCollectedAndABouncerCountsOnce()
	{
		HostGame.Start(NewDir());
		Play(3);   // fast zone x 2..3, slow zone x 5..6 along row 1, asterisks (4,1) and (3,3), bouncer (1,5)
		// Checks that loading the level registered no collidable twice.
		Assert.Equal(Collidable.collidables.Count, Collidable.collidables.Distinct().Count());
		Run("tilt 0.1 0", "wait 0.4");
		// Each zone sets both the player's Speed and the sound snapshot: 10 and FAST in the fast
		// zone, 20 and NORMAL between zones, 60 and SLOW in the slow zone.
		Assert.Equal((10f, SelectedSnapshot.FAST), (Psm.player.Speed, SoundManager.CurrentlySelectedSnapshot));
		Run("wait 0.5");
		Assert.Equal((20f, SelectedSnapshot.NORMAL), (Psm.player.Speed, SoundManager.CurrentlySelectedSnapshot));
		Run("wait 0.6");
		Assert.Equal((60f, SelectedSnapshot.SLOW), (Psm.player.Speed, SoundManager.CurrentlySelectedSnapshot));
		// By now the asterisk at (4,1) is collected and recorded by its index 0.
		Assert.Equal(new List<int> { 0 }, GridManager.Instance.CollectedCollectibles);
		Run("tilt 0 0.1");
		// Tilting up waits up to 4 s for the bouncer hit; the statistic still counts 1 after
		// another 0.5 s against it.
		Until(() => Stat("bouncersHit") > 0, 4);
		Run("tilt 0 0", "wait 0.5");
		Assert.Equal((1, 1), (Stat("bouncersHit"), Stat("maxBouncersHitInOneLevel")));
		Assert.True(Player.localScale.y < 3.5f);                // pushed back below the bouncer
		Assert.Equal(2, GridManager.Instance.CollectedCollectibles.Count);
		// Collected asterisks tint their star slots with the lock3 colour; counting the first
		// three children of the collectable GUI with that exact colour gives the two collected.
		Color won = ColorManager.Instance.GetColor("lock3");
		Transform stars = HostGame.Find<CollectableGUI>().transform;
		Assert.Equal(2, Enumerable.Range(0, 3).Count(i => stars.GetChild(i).GetComponent<Image>().color.Equals(won)));
	}

	[Fact]
	public void SampleBagsDealTheirClipsInShuffledOrder()
	{
		HostGame.Start(NewDir());
		Play(0);
		// The scene's clips are named sample<class>_<n>; in node order each class deals its three, then refills.
		var dealt = GridManager.Instance.GetAllNodes().Select(n => n.soundSample.name.Split('_')).GroupBy(s => s[0])
			.Select(g => g.Select(s => s[1]).Chunk(3).Where(c => c.Length == 3).Select(c => string.Concat(c)).Distinct().Count());
		// At least one class must show more than one distinct three-clip order across its refills;
		// if the order never changed, every class would count 1.
		Assert.Contains(dealt, orders => orders > 1);
		var list = HostGame.Find<SoundManager>().soundSampleList;   // the scene plays by class, so drawn here
		int n = list.audioClips.Count;
		// Draws four full bags of n clips and keeps the clip at index n-1 of each bag (n-1, 2n-1,
		// ...); at least one of those must differ from audioClips[0].
		var lastOfEachBag = Enumerable.Range(0, 4 * n).Select(_ => list.GetNextClip()).Where((c, i) => i % n == n - 1).ToList();
		Assert.Contains(lastOfEachBag, c => c != list.audioClips[0]);
	}

	[Fact]
	public void AKeyOpensOnlyItsColourAndAKillerEndsTheRun()
	{
		HostGame.Start(NewDir());
		Play(4);   // key of colour 1 at (8,3); locks of colours 1 and 2; killers at x 9 from row 5
		// Keys each lock by its keyType, so locks[1] and locks[2] are the locks of colours 1 and
		// 2; ToDictionary throws if two locks share a colour.
		var locks = Collidable.collidables.Where(c => c.GetComponent<LockGridEntity>()).ToDictionary(c => c.GetComponent<LockGridEntity>().keyType);
		// Up for 0.6 s, then right for 2.1 s reaches the key at (8,3); only the colour-1 lock is
		// opened and leaves the collidable list.
		Run("tilt 0 0.2", "wait 0.6", "tilt 0.2 0", "wait 2.1", "tilt 0 0", "wait 0.1");
		Assert.Equal(1, Stat("doorsOpened"));
		Assert.DoesNotContain(locks[1], Collidable.collidables);
		Assert.Contains(locks[2], Collidable.collidables);
		Assert.False(Psm.player.Dying);
		// A full upward tilt runs into the killers at x 9 from row 5, starting the death with the
		// killer reason text.
		Run("tilt 0 1", "wait 0.5");
		Assert.True(Psm.player.Dying);
		Assert.Equal(Loc("killerDeath"), Psm.player.deathReason.text);
	}

	[Fact]
	public void AWinPaysForAsterisksUnlocksTheNextLevelAndReplayPaysLess()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		Play(0);   // three asterisks on the way up to the end; a block above it
		// A full upward tilt for 2 s, then 3 s of stillness so the win sequence can run.
		Run("tilt 0 1", "wait 2", "tilt 0 0", "wait 3");
		Assert.True(Psm.winPanel.Visible || Psm.preWinPanel.Visible);
		Assert.Equal((1f, 14f), (Player.position.x, Player.position.y));   // snapped onto the end anchor
		Assert.Equal(Vector3.zero, HostGame.Find<PercentageManager>().transform.localScale);   // the fill bubble shrank
		// A first win with three asterisks pays 300 credits; the difference equals the balance
		// because the session started at zero.
		Assert.Equal((300, 300), (SaveDataManager.instance.GetCreditsAvailable(), Psm.WinCreditsDifference));
		Assert.Equal(1, SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel);
		// Replay restarts the same level, so the current level stays 0.
		Run("call PlayStateManager.Replay");
		Until(() => !Psm.pause, 15);
		Assert.Equal(0, GridManager.Instance.GetCurrentLevel());
		Run("tilt 0 1", "wait 2", "tilt 0 0", "wait 3");
		// The replayed win pays only 75 more (300 + 75 = 375), and the win GUI shows that
		// difference with a plus sign.
		Assert.Equal((375, 75), (SaveDataManager.instance.GetCreditsAvailable(), Psm.WinCreditsDifference));
		Assert.Equal("+75", HostGame.Find<CollectableWinGUI>().creditsGained.text);
		// The ad coroutine ends by moving on to level 1.
		Run("call PlayStateManager.StartAdCoroutine", "wait 6");
		Assert.Equal(1, GridManager.Instance.GetCurrentLevel());
		// Restarting on the same directory reloads the save: level 1 unlocked and current, with
		// 375 credits.
		HostGame.Start(dir);
		var saved = SaveDataManager.instance.localCopyOfData;
		Assert.Equal((1, 1, 375), (saved.MaxUnlockedLevel, saved.CurrentLevel, saved.CreditsAvailable));
	}

	[Fact]
	public void WinningTheLastLevelShowsTheEndScreenUntilAccepted()
	{
		HostGame.Start(NewDir());
		Play(31);   // start (2,13), end (7,5)
		// Right for 1.3 s, then down for 2.1 s reaches the end anchor of the last level, which
		// shows the end panel instead of the win panels.
		Run("tilt 0.2 0", "wait 1.3", "tilt 0 -0.2", "wait 2.1", "tilt 0 0", "wait 4");
		Assert.True(Psm.endPanel.Visible);
		Assert.False(Psm.winPanel.Visible || Psm.preWinPanel.Visible);
		// The endOfGameAccept event closes the end panel and returns to the menu.
		Run("call EventManager.TriggerEvent endOfGameAccept", "wait 3");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.False(Psm.endPanel.Visible);
	}

	[Fact]
	public void PauseStopsPlayerAndClockQuitReturnsToTheMenuAndBackClosesPanels()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		Play(3);
		// Pauses while still tilted, so any change in scale or clock during the next 2 s would
		// show that pause failed to freeze them.
		Run("tilt 0.1 0", "click PauseButton");
		float x = Player.localScale.x;
		int clock = Clock();
		Run("wait 2");
		Assert.True(Psm.pause && PauseStateManager.GetInstance().panel.Visible);
		Assert.Equal((x, clock), (Player.localScale.x, Clock()));
		Run("click ResumeButton", "wait 1.2");
		Assert.True(Player.localScale.x > x && Clock() < clock);
		// Opening the level list from pause and backing out with escape returns to the pause
		// panel, not to play.
		Run("click PauseButton", "wait 1.2", "click PauseLevelsButton", "wait 1.2", "key escape", "wait 1.2");
		x = Player.localScale.x;                                  // back from the level list: still paused
		Run("wait 1");
		Assert.True(Psm.pause && PauseStateManager.GetInstance().panel.Visible && Player.localScale.x == x);
		Run("click ResumeButton", "wait 1.2");
		Assert.True(Player.localScale.x > x);
		// RealPause toggles: the first call freezes growth and the second resumes it.
		Run("call PlayStateManager.RealPause");
		x = Player.localScale.x;
		Run("wait 1");
		Assert.Equal(x, Player.localScale.x);
		Run("call PlayStateManager.RealPause", "wait 0.2");
		Assert.True(Player.localScale.x > x);
		// Records the statistics file's write time so the escape to the menu can be shown to have
		// saved statistics.
		DateTime saved = File.GetLastWriteTimeUtc(Path.Combine(dir, "statistics.binary"));
		Run("key escape", "wait 1.5");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.True(File.GetLastWriteTimeUtc(Path.Combine(dir, "statistics.binary")) > saved);
		// Leaving play resets the player's x scale to 0.1, checked to three decimal places.
		Assert.Equal(0.1f, Player.localScale.x, 3);
		Play(3);
		// Quit from play returns to the menu with play paused and both HUD panels hidden.
		Run("wait 1.5", "call GameManager.Quit", "wait 1.5");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.True(Psm.pause);
		Assert.False(Psm.panel.Visible || Psm.dotsPanel.Visible);   // the HUD leaves with the play state
		var menu = MenuStateManager.instance;
		// Escape from credits returns to options and a second escape to the main panel, so back
		// closes one panel at a time.
		Run("click OptionsButton", "wait 1.5", "click CreditsButton", "wait 1.5", "key escape", "wait 1.5");
		Assert.True(menu.optionPanel.Visible && !menu.creditPanel.Visible);
		Run("key escape", "wait 1.5");
		Assert.True(menu.panel.Visible && !menu.optionPanel.Visible);
	}

	[Fact]
	public void HoldingAFingerSlowsTimeThenTakesTheTiltAsNeutral()
	{
		HostGame.Start(NewDir());
		Play(3);
		// Touching while tilted slows time below half speed; after about 1.5 s of holding, time
		// runs at normal speed again.
		Run("tilt 0 0.1", "wait 0.3", "touch 5 9", "wait 0.3");
		Assert.True(Time.timeScale < 0.5f);
		Run("wait 1.2");
		Assert.Equal(1f, Time.timeScale);
		// After release, the 0.1 tilt held during the touch is the new neutral, so the player's y
		// scale stops changing although the tilt is unchanged.
		Run("release", "wait 0.2");
		float y = Player.localScale.y;
		Run("wait 0.5");
		Assert.Equal(y, Player.localScale.y);                   // the held tilt is now neutral
		Run("tilt 0 0.2", "wait 0.3");
		Assert.True(Player.localScale.y > y + 0.3f);
		// Level tilt 0 now lies below the 0.1 neutral, which the raw vertical axis reports as -1.
		Run("tilt 0 0", "wait 0.3");
		Assert.True(Player.localScale.y < y + 0.3f);
		Assert.Contains("= -1", HostGame.Exec("call Utilities.GetVerticalAxisRaw"));   // below the neutral tilt
	}
}
