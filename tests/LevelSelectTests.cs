/*
 * Checks the level list and tutorials in the hosted scene after seeding saved progress.
 * StartWithProgress writes progress through SaveDataManager and then starts again on the same
 * folder, so the level buttons are built from the saved data. The helpers read a level button's
 * number colour, the colours of its three asterisk images and palette entries. They also search
 * the host's show text for tutorial and countdown markers. Lists are opened with clicks, and the
 * waits give panels time to slide before the next click.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level select and tutorials, through the host's scene.
public class LevelSelectTests
{
	// Boots with saved progress: max unlocked and current level, and (level, cheat, asterisks) rows.
	static void StartWithProgress(int max, int current, params (int level, int cheat, int[] stars)[] levels)
	{
		string dir = Path.Combine(Path.GetTempPath(), "tilt-levels-" + Path.GetRandomFileName());
		HostGame.Start(dir);
		HostGame.Exec("click AcceptPrivacyPolicyButton");
		SaveDataManager.instance.SaveMaxUnlockedLevel(max);
		SaveDataManager.instance.SaveCurrentLevel(current);
		// Each row stores a level's cheat value and the indices of its collected asterisks.
		foreach (var l in levels) SaveDataManager.instance.SaveLevelData(l.level, l.cheat, new List<int>(l.stars));
		// Restarting on the same folder reads the seeded progress back from disk.
		HostGame.Start(dir);
	}

	static Transform Button(int level) => HostGame.Named("Level " + level).transform;
	static NormalLevelButton LevelButton(int level) => Button(level).GetComponent<NormalLevelButton>();
	static Color NumberColor(int level) => LevelButton(level).levelNumberText.color;
	static Color Star(int level, int i) => LevelButton(level).collectableLevelGUI.transform.GetChild(i).GetComponent<Image>().color;
	static Color Palette(string key) => ColorManager.Instance.GetColor(key);
	static bool TutorialShown(string name) => HostGame.Exec("show").Contains("tutorial: " + name);
	static bool Counting() => HostGame.Exec("show").Contains("(counting)");

	[Fact]
	public void ButtonsShowProgressAndLockedLevelsRefuseTheClick()
	{
		// Max unlocked is 3 and current is 1. Level 0 was passed with asterisks 0, 1 and 2, and
		// level 2 was passed with cheat 1 and asterisk 1 only.
		StartWithProgress(3, 1, (0, 0, new[] { 0, 1, 2 }), (2, 1, new[] { 1 }));
		Assert.Equal("1 - 32", HostGame.Named("LevelsHeader(Clone)").GetComponent<Text>().text);
		Assert.Equal(Palette("current"), NumberColor(0));   // passed with all three asterisks
		Assert.Equal(Palette("current"), NumberColor(1));   // current
		Assert.Equal(Palette("lock1"), NumberColor(2));     // cheated with a power-up
		Assert.Equal(Palette("black"), NumberColor(3));     // max unlocked
		Assert.Equal(Palette("locked"), NumberColor(4));
		var levels = HostGame.Find<LevelManager>();
		Assert.Equal(Button(1), levels.currentLevelImage.parent);
		Assert.Equal(Button(3), levels.maxUnlockedLevelImage.parent);
		// Level 2 holds one asterisk and its first image is lit, so the images count collected
		// asterisks rather than mirror their indices.
		Assert.Equal(new[] { Palette("lock3"), Palette("locked"), Palette("locked") }, new[] { Star(2, 0), Star(2, 1), Star(2, 2) });
		Assert.Equal(new[] { Palette("lock3"), Palette("lock3"), Palette("lock3") }, new[] { Star(0, 0), Star(0, 1), Star(0, 2) });

		HostGame.Exec("click LevelsButton");
		HostGame.Exec("wait 1.5");
		// Level 4 is past the max of 3, so its button refuses the click and neither the state nor
		// the current level changes.
		Assert.Contains("not interactable", HostGame.Exec("click Level 4"));
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.Equal(1, SaveDataManager.LocalCopyOfData.CurrentLevel);
	}

	[Fact]
	public void ChoosingALevelSavesItClosesTheListAndPlaysIt_FromTheMenuAndInPlay()
	{
		StartWithProgress(3, 0);
		HostGame.Exec("click LevelsButton");
		HostGame.Exec("wait 1.5");
		// Clicking an unlocked level saves it as current, moves the current-level marker onto its
		// button and enters play.
		HostGame.Exec("click Level 1");
		Assert.Equal(StateID.PlayStateID, GameManager.CurrentStateID);
		Assert.Equal(1, SaveDataManager.LocalCopyOfData.CurrentLevel);
		Assert.Equal(Button(1), HostGame.Find<LevelManager>().currentLevelImage.parent);
		HostGame.Exec("wait 4");
		// Level 1 has a tutorial, but it was passed already: the countdown starts at once.
		Assert.False(MenuStateManager.instance.levelPanel.Visible);
		Assert.False(TutorialShown("Tutorial1"));
		Assert.True(Counting());

		HostGame.Exec("wait 3");
		// Pauses through the named call, then opens the level list from the pause panel.
		HostGame.Exec("call PlayStateManager.MeldevexPause");
		HostGame.Exec("wait 1.5");
		HostGame.Exec("click PauseLevelsButton");
		HostGame.Exec("wait 1.5");
		HostGame.Exec("click Level 3");
		Assert.Equal(3, SaveDataManager.LocalCopyOfData.CurrentLevel);
		Assert.Equal(Button(3), HostGame.Find<LevelManager>().currentLevelImage.parent);
		HostGame.Exec("wait 4");
		// A new level without a tutorial starts at once too.
		Assert.False(MenuStateManager.instance.levelPanel.Visible);
		// Zero-based level 3 is shown as 4/32.
		Assert.Contains("level: 4/32", HostGame.Exec("show"));
		// The fade image is fully clear once the new level is playing.
		Assert.Equal(0f, HostGame.Find<BaseEvents>().gameFadeImage.color.a);
		Assert.True(Counting());
	}

	[Fact]
	public void TutorialWaitsForATapOnANewLevelAndEndsWithTheGame()
	{
		// Max and current are both 0, so level 0 is new and its tutorial is expected.
		StartWithProgress(0, 0);
		var tips = HostGame.Find<TipsTricks>();
		var copy = new GameObject("TutorialManager");   // a second manager, with no tutorials, listens to nothing
		copy.SetActive(false);
		// The object is inactive while the component is added, so its Awake and OnEnable run only
		// after tutorialItems is set.
		copy.AddComponent<TutorialManager>().tutorialItems = new TutorialItem[0];
		copy.SetActive(true);
		HostGame.Exec("call GameManager.Play");
		HostGame.Exec("wait 4");
		Assert.StartsWith("\"", tips.tipText.text);
		Assert.True(TutorialShown("Tutorial0"));
		// The countdown waits for the tap that dismisses the tutorial.
		Assert.False(Counting());
		HostGame.Exec("touch 5 9");
		HostGame.Exec("wait 0.1");
		HostGame.Exec("release");
		HostGame.Exec("wait 1");
		Assert.False(TutorialShown("Tutorial0"));
		Assert.True(Counting());

		// Win level 0: the next one is unlocked, its button redrawn, its tip and tutorial shown.
		Assert.Contains("not interactable", HostGame.Exec("click Level 1"));
		HostGame.Exec("wait 3");
		// Tilting up wins level 0.
		HostGame.Exec("tilt 0 1");
		HostGame.Exec("wait 2");
		HostGame.Exec("tilt 0 0");
		HostGame.Exec("wait 3");
		// The tip is cleared so the next check only sees a tip written after the win.
		tips.tipText.text = "";
		HostGame.Exec("call PlayStateManager.StartAdCoroutine");
		HostGame.Exec("wait 6");
		Assert.Equal(Palette("black"), NumberColor(1));
		Assert.True(Button(1).GetComponent<Button>().IsInteractable());
		Assert.StartsWith("\"", tips.tipText.text);
		Assert.True(TutorialShown("Tutorial1"));

		// Leaving play (endGame) ends the tutorial: a later tap in the menu starts nothing.
		HostGame.Exec("call GameManager.Quit");
		Assert.False(TutorialShown("Tutorial1"));
		// After quitting, a tap in the menu must start neither play nor a countdown.
		HostGame.Exec("touch 5 9");
		HostGame.Exec("wait 0.1");
		HostGame.Exec("release");
		HostGame.Exec("wait 2");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.False(Counting());
	}
}
