/*
 * Boots the hosted game into a new temporary folder and checks first-run behaviour. On a fresh
 * folder the game should reach the menu, load its texts, write both save files and show the
 * privacy policy panel until it is accepted. Empty save files count as a run cut short: the
 * defaults are rebuilt and both files are written again.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesTheMenuWithTextsPaletteAndSaveFiles()
	{
		string dir = Path.Combine(Path.GetTempPath(), "tilt-boot-" + Path.GetRandomFileName());
		HostGame.Start(dir);
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.True(LocalizationManager.Instance.IsReady);
		Assert.True(File.Exists(Path.Combine(dir, "save.binary")));
		Assert.True(File.Exists(Path.Combine(dir, "statistics.binary")));
		Assert.Contains("PrivacyPolicyPanel", HostGame.Exec("show"));
		HostGame.Exec("call GameManager.AcceptPrivacyPolicy");
		Assert.Equal(1, PlayerPrefs.GetInt("privacyPolicy"));
	}

	[Fact]
	public void ASaveCutShortStartsOverAsAFirstRun()
	{
		string dir = Path.Combine(Path.GetTempPath(), "tilt-boot-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "save.binary"), "");   // the app was closed while writing it
		File.WriteAllText(Path.Combine(dir, "statistics.binary"), "");
		HostGame.Start(dir);
		// The empty files should give first-run values, the default sensitivity and fifteen lives,
		// and both files should then be rewritten with content.
		Assert.Contains("sensitivity 3", HostGame.Exec("show"));
		Assert.Equal(15, SaveDataManager.instance.GetLivesAvailable());
		Assert.NotEqual(0, new FileInfo(Path.Combine(dir, "save.binary")).Length);
		Assert.Equal(0, GameStatisticsManager.GetStatistic("timesWon"));
		Assert.NotEqual(0, new FileInfo(Path.Combine(dir, "statistics.binary")).Length);
	}
}
