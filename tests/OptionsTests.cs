/*
 * Covers options, language, palette and small screen helpers in the hosted scene. OptionsTests
 * toggle music, effects, joystick and sensitivity, check the audio mixer levels and icons, and
 * reload them from disk. They then delete all data and expect every manager, label and slot reset,
 * and check that sensitivity and joystick mode change how the player turns. LanguageTests boot
 * with a chosen system language and compare on-screen text with the streaming-assets text files.
 * PaletteTests compare every colour selector with a palette file, and ScreenHelperTests fire
 * events, taps and calls at blur, fade, shake, tabs, tooltips, animators and camera sizing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

public class OptionsTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-options-" + Path.GetRandomFileName());

	static float Volume(string parameter)
	{
		// Returns the exposed mixer parameter's current value. The tests expect -80 when a channel
		// is off and 0 when it is on.
		OptionManager.AudioMixer.GetFloat(parameter, out float v);
		return v;
	}

	/// <summary>
	/// Returns the sprite name of the named object's image, which the tests compare with names such
	/// as musicOff and joystick.
	/// </summary>
	static string Icon(string name) => HostGame.Named(name).GetComponent<Image>().sprite.name;

	[Fact]
	public void TogglesChangeIconsAndMixerAreSavedAndDeleteDataResets()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		HostGame.Exec("click AcceptPrivacyPolicyButton");
		HostGame.Exec("click OptionsButton");
		Assert.Equal("v" + Application.version, HostGame.Named("Version").GetComponent<Text>().text);
		HostGame.Exec("click Music");
		HostGame.Exec("click Sfx");
		HostGame.Exec("click JoystickControl");
		HostGame.Find<OptionManager>().slider.value = 5;   // the slider only sets it; leaving the panel saves it
		HostGame.Exec("wait 1");
		HostGame.Exec("click OptionsBackButton");
		// Turning music off mutes both musicVol and soundTrackVol.
		Assert.Equal(-80f, Volume("musicVol"));
		Assert.Equal(-80f, Volume("soundTrackVol"));
		Assert.Equal(-80f, Volume("sfxVol"));
		Assert.Equal(new[] { "musicOff", "sfxOff", "joystick" }, new[] { Icon("Music"), Icon("Sfx"), Icon("JoystickControl") });
		SaveDataManager.instance.SaveCustomLevelData(0, SaveData.emptyLevel.Replace("-20", "-30"), true);   // slot 1 holds a level

		// Restarting on the same folder must bring back every toggle, the slider value and the
		// muted effects channel.
		HostGame.Start(dir);
		Assert.False(OptionManager.Music);
		Assert.False(OptionManager.Sfx);
		Assert.True(OptionManager.JoyStickControl);
		Assert.Equal(5, OptionManager.Sensibility);
		Assert.Equal(5f, HostGame.Find<OptionManager>().slider.value);
		Assert.Equal(-80f, Volume("sfxVol"));
		Assert.Equal("musicOff", Icon("Music"));
		// Turning music back on sets musicVol to 0 and shows the musicOn icon.
		HostGame.Exec("click Music");
		Assert.Equal(0f, Volume("musicVol"));
		Assert.Equal("musicOn", Icon("Music"));

		ShopManager.instance.AddCredits(500);             // the running game holds progress, then the data is deleted
		ShopManager.instance.AddLives(-1);
		SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel = 4;
		// NextLevel moves the current level on, so the pause label showing 1 after the delete
		// proves it was reset.
		GridManager.Instance.NextLevel();
		GameStatisticsManager.IncrementStatistics("timesWon");
		GameStatisticsManager.instance.SaveData();
		// Music is switched off again so the delete can be seen turning it back on.
		HostGame.Exec("click Music");
		// A max of 4 unlocks level 3 before the delete.
		Assert.True(HostGame.Named("Level 3").GetComponent<Button>().interactable);
		// The delete takes the button and then the confirm, with the panel's slide waited out
		// between them.
		HostGame.Exec("click DeleteDataButton");
		HostGame.Exec("wait 1.1");
		HostGame.Exec("click ConfirmDeleteButton");
		HostGame.Exec("wait 1.1");
		Assert.Equal(0, SaveDataManager.instance.localCopyOfData.CreditsAvailable);
		Assert.Equal(0, SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel);
		// Deleting brings back first-run values: no credits, no progress, 15 lives and zeroed
		// statistics.
		Assert.Equal(15, SaveDataManager.instance.localCopyOfData.LivesAvailable);
		Assert.Equal(0, GameStatisticsManager.GetStatistic("timesWon"));
		Assert.Equal((15, "0", "15<size=14>/15</size>", "1"), (LivesManager.LivesAvailable, HostGame.Named("MenuCredits").GetComponent<Text>().text,
			HostGame.Named("MenuLives").GetComponent<Text>().text, HostGame.Named("PauseLevelNumber").GetComponent<Text>().text));
		// The ability stock resets to 0 revives and one each of time and immortality.
		Assert.Equal((0, 1, 1), (ShopManager.ReviveAbilityAvailable, ShopManager.TimeAbilityAvailable, ShopManager.ImmortalityAbilityAvailable));
		// Music comes back on, with its icon and mixer level.
		Assert.Equal((true, "musicOn", 0f), (OptionManager.Music, Icon("Music"), Volume("musicVol")));
		Assert.False(HostGame.Named("Level 3").GetComponent<Button>().interactable);
		Assert.True(HostGame.Named("Level 0").GetComponent<Button>().interactable);
		Assert.False(HostGame.Find<MenuStateManager>().deletePanel.Visible);
		HostGame.Exec("click OptionsBackButton");
		// Leaving the options writes the music flag into the local data.
		Assert.True(SaveDataManager.instance.localCopyOfData.Music);
		HostGame.Exec("click EditButton");
		HostGame.Exec("wait 0.5");
		// Slot 1 was saved as passed before the delete. Its locked colour and the empty level it
		// opens show that custom levels were cleared too.
		Assert.Equal(ColorManager.Instance.GetColor("locked"), Object.FindObjectsOfType<EditableLevelButton>().First(b => b.buttonText.text == "1").buttonText.color);
		HostGame.Exec("click Slot(Clone) 0");
		HostGame.Exec("wait 1.1");
		Assert.Equal(SaveData.emptyLevel, GridManager.Instance.GetGridEncoding());
		HostGame.Exec("call GameManager.Quit");
		HostGame.Exec("wait 1.1");
		HostGame.Exec("call GameManager.Play");
		// Play starts again from level 0.
		Assert.Equal(0, GridManager.Instance.GetCurrentLevel());
	}

	[Fact]
	public void SensitivityScalesTheTiltAndJoystickControlFollowsTheFinger()
	{
		HostGame.Start(NewDir());
		HostGame.Exec("click AcceptPrivacyPolicyButton");
		var slider = HostGame.Find<OptionManager>().slider;
		// At sensitivity 0, the small tilt below barely turns the player.
		slider.value = 0;
		foreach (var line in new[] { "call GameManager.Play", "wait 5", "touch 5 9", "wait 0.1", "release", "wait 3", "tilt 0 0.2", "wait 0.3" })
			HostGame.Exec(line);
		Transform player = HostGame.Find<Player>().transform;
		float still = player.localScale.y;
		// At sensitivity 3 the same tilt must turn the shape more than 0.5 further.
		slider.value = 3;
		HostGame.Exec("wait 0.3");
		float tilted = player.localScale.y;
		Assert.True(tilted > still + 0.5f, still + " vs " + tilted);

		// In joystick mode the tilt is ignored and the scale holds. A finger drag from (5,5) to
		// (5,6) turns the shape instead.
		HostGame.Exec("call OptionManager.ToggleJoystickControl");
		HostGame.Exec("tilt 0 1");
		HostGame.Exec("wait 0.3");
		Assert.Equal(tilted, player.localScale.y);
		HostGame.Exec("touch 5 5");
		HostGame.Exec("wait 0.1");
		HostGame.Exec("touch 5 6");
		HostGame.Exec("wait 0.3");
		Assert.True(player.localScale.y > tilted + 0.5f, tilted + " vs " + player.localScale.y);
	}
}

public class LanguageTests
{
	/// <summary>
	/// Reads one key's value from the text file for a language code such as fr or en.
	/// </summary>
	static string Read(string lang, string key) => JsonUtility.FromJson<LocalizationData>(
		File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "localizedText_" + lang + ".json"))).items.First(i => i.key == key).value;

	static void StartIn(string language)
	{
		// Cleared in finally so the language setting cannot carry into later starts.
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", language);
		try { HostGame.Start(Path.Combine(Path.GetTempPath(), "tilt-lang-" + Path.GetRandomFileName())); }
		finally { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }
	}

	[Fact]
	public void TheSystemLanguagePicksTheFileAndOthersFallBackToEnglish()
	{
		StartIn("French");
		var labels = Object.FindObjectsOfType<LocalizedText>();
		Assert.NotEmpty(labels);
		foreach (var label in labels)
			Assert.Equal(Read("fr", label.key).Replace("\\n", "\n"), label.GetComponent<Text>().text);
		Assert.Equal(Read("fr", "levelTitle0"), PauseStateManager.GetInstance().levelText.text);
		Assert.Contains(Read("fr", "lifeTitle"), Object.FindObjectsOfType<StoreItem>().Select(i => i.itemTitleText.text));
		Assert.Equal(Read("fr", "notifLivesTitle"), HostGame.Find<LocalNotificationManager>().localNotifications[0].titleText);

		StartIn("Japanese");
		// No Japanese file is read, so the English text is expected.
		Assert.Equal(Read("en", "levelTitle0"), PauseStateManager.GetInstance().levelText.text);
	}
}

public class PaletteTests
{
	/// <summary>
	/// Alpha is set to 1 on both sides, so only the red, green and blue parts are compared.
	/// </summary>
	static Color Rgb(Color c) => new Color(c.r, c.g, c.b, 1f);

	// Each colour selector's painted colour next to its palette key.
	static (string key, Color painted)[] Painted() =>
		Object.FindObjectsOfType<ColorSelector>().Select(c => (c.key, c.transform == Camera.main.transform ? Camera.main.backgroundColor
			: c.GetComponent<Image>() ? c.GetComponent<Image>().color : c.GetComponent<Text>() ? c.GetComponent<Text>().color
			: c.GetComponent<MeshRenderer>().material.color))
		.Concat(Object.FindObjectsOfType<ColorSelectorImage>().Select(c => (c.key, c.GetComponent<Image>().color)))
		.Concat(Object.FindObjectsOfType<ColorSelectorText>().Select(c => (c.key, c.GetComponent<Text>().color)))
		.Concat(Object.FindObjectsOfType<ColorSelectorCameraBackground>().Select(c => (c.key, Camera.main.backgroundColor)))
		.Concat(Object.FindObjectsOfType<ColorSelectorSpecial>().SelectMany(c => new[] { (c.colorA, "_ColorA"), (c.colorB, "_ColorB"), (c.colorC, "_ColorC") }
			.Select(k => (k.Item1, c.GetComponent<Image>().material.GetColor(k.Item2))))).ToArray();

	static void AssertPainted(string palette)
	{
		// Loads the named palette file's items. Every painted key must be in it, or First throws.
		var colors = JsonUtility.FromJson<ColorData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, palette))).items;
		var painted = Painted();
		// Requires at least the black key, so a scene with no selectors cannot pass.
		Assert.Contains(painted, p => p.key == "black");
		foreach (var (key, color) in painted)
			Assert.Equal(Rgb(colors.First(i => i.name == key).color), Rgb(color));
	}

	[Fact]
	public void ReloadColorsRepaintsEverySelectorFromTheReversePalette()
	{
		HostGame.Start(Path.Combine(Path.GetTempPath(), "tilt-palette-" + Path.GetRandomFileName()));
		AssertPainted("PalleteBase.json");
		// The reverse colours button repaints every selector from reversePalette.json.
		HostGame.Exec("click ReverseColorsButton");
		AssertPainted("reversePalette.json");
		// An unknown key logs an ERROR and hands back magenta.
		string unknown = HostGame.Exec("call ColorManager.GetColor nosuchcolour");
		Assert.Contains("ERROR: Dictionary does not contain key: nosuchcolour", unknown);
		Assert.Contains("= " + Color.magenta, unknown);
	}
}

public class ScreenHelperTests
{
	[Fact]
	public void EventsTapsTipsTabsAndTriggersDoWhatTheirCodeSays()
	{
		HostGame.Start(Path.Combine(Path.GetTempPath(), "tilt-helpers-" + Path.GetRandomFileName()));
		var blur = Camera.main.GetComponent<Blur>();
		Image fade = HostGame.Find<BaseEvents>().gameFadeImage;
		// Each named event switches its effect: blur off and on, then the fade to 0.75 alpha and
		// back to 0.
		HostGame.Exec("call EventManager.TriggerEvent blurOff");
		Assert.False(blur.enabled);
		HostGame.Exec("call EventManager.TriggerEvent blurOn");
		Assert.True(blur.enabled);
		HostGame.Exec("call EventManager.TriggerEvent gameFadeOn");
		Assert.Equal(0.75f, fade.color.a);
		HostGame.Exec("call EventManager.TriggerEvent gameFadeOff");
		Assert.Equal(0f, fade.color.a);
		// Shake moves the camera at once, and within 0.1 s it is back at zero and stays there.
		HostGame.Exec("call EventManager.TriggerEvent shake");
		Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
		HostGame.Exec("wait 0.1");
		Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);   // faded out, not growing again
		HostGame.Exec("wait 0.3");
		Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);

		// A tap on a button puts the tap effect on it, which goes when its clip ends.
		HostGame.Exec("tap OptionsButton");
		Transform button = HostGame.Named("OptionsButton").transform;
		// The tap effect is added as the button's last child.
		GameObject effect = button.GetChild(button.childCount - 1).gameObject;
		Assert.Equal("TapEffect(Clone)", effect.name);
		HostGame.Exec("wait 0.6");
		// Unity's overloaded == reports a destroyed object as null, which shows the effect was
		// removed when its clip ended.
		Assert.True(effect == null);

		// The first tab starts selected; a click selects the other.
		Image nodes = HostGame.Named("NodesTab").GetComponent<Image>(), zones = HostGame.Named("ZonesTab").GetComponent<Image>();
		Assert.Equal((ColorManager.Instance.GetColor("active"), ColorManager.Instance.GetColor("inactive")), (nodes.color, zones.color));
		HostGame.Exec("click ZonesTab");
		Assert.Equal((ColorManager.Instance.GetColor("inactive"), ColorManager.Instance.GetColor("active")), (nodes.color, zones.color));

		var tip = HostGame.Find<ToolTip>();
		// Showing the tooltip also turns blur on, and any touch and release closes both.
		HostGame.Exec("call ToolTip.Toggle");
		Assert.True(tip.panel.gameObject.activeSelf && blur.enabled);
		HostGame.Exec("touch 1 1");
		HostGame.Exec("wait 0.1");
		HostGame.Exec("release");
		Assert.False(tip.panel.gameObject.activeSelf || blur.enabled);

		var ability = HostGame.Find<AbilityToolTip>();
		var place = (RectTransform)ability.transform;
		// The ability tooltip slides to shownPosition within 1.1 s and returns to hiddenPosition
		// after a further 3 s.
		HostGame.Exec("call AbilityToolTip.ToggleToolTip");
		HostGame.Exec("wait 1.1");
		Assert.Equal(ability.shownPosition, (Vector3)place.anchoredPosition);
		HostGame.Exec("wait 3");
		Assert.Equal(ability.hiddenPosition, (Vector3)place.anchoredPosition);

		HostGame.Exec("call TriggerAnimator.TriggerAnimation");
		var burst = HostGame.Find<TriggerAnimator>().animator;
		// The animator keeps a history of triggers, and the last one must be Start.
		Assert.Equal("Start", burst.TriggerHistory.Last());

		Screen.width = 1536;
		Screen.height = 2048;
		HostGame.Exec("wait 0.1");
		// 1536 by 2048 gives a width-to-height ratio of 0.75, so the expected size is 1920 / 0.75
		// / 200 + 2 = 2560 / 200 + 2 = 14.8.
		Assert.Equal(1920f / 0.75f / 200f + 2f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void ResettingAPanelMidSlidePutsItBackWhereItStarted()
	{
		HostGame.Start(Path.Combine(Path.GetTempPath(), "tilt-panel-" + Path.GetRandomFileName()));
		Panel menu = MenuStateManager.instance.panel;
		Vector2 start = ((RectTransform)menu.transform).anchoredPosition;
		menu.HidePanel();
		HostGame.Exec("wait 0.3");
		// Resetting 0.3 s into the hide must leave the panel visible, still and at its first
		// position.
		menu.ResetMovement();
		HostGame.Exec("wait 1");
		Assert.Equal((true, false, start), (menu.Visible, menu.Moving, ((RectTransform)menu.transform).anchoredPosition));
	}

	[Fact]
	public void HideOnEventTriggerHidesOnceAndThenStopsListening()
	{
		HostGame.Start(Path.Combine(Path.GetTempPath(), "tilt-hide-" + Path.GetRandomFileName()));
		var hide = HostGame.Find<HideOnEventTrigger>();
		GameObject hint = hide.transformToHide.gameObject;
		// Subscribes to the given event. After the first trigger hides the target it stops
		// listening, so a second trigger leaves the reshown target alone.
		hide.StartListeningParam("someEvent");
		EventManager.TriggerEvent("someEvent");
		Assert.False(hint.activeSelf);
		hint.SetActive(true);
		EventManager.TriggerEvent("someEvent");
		Assert.True(hint.activeSelf);
	}
}
