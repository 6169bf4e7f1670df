/*
 * Drives the level editor through the host's command strings (touch, release, tilt, click, wait)
 * and through calls by name. Helpers turn grid cells into touch sequences, read a cell's node type
 * code and the grid's level code, and open an edit slot from the menu after the privacy policy is
 * accepted. The tests place, toggle and move pieces and zones, test-play a slot, win, share, save
 * and reload it, and check that a level code decodes and encodes back unchanged. They also check
 * the base-32 numbers the code uses, including negative values.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
	static string NewDir() => Path.Combine(Path.GetTempPath(), "tilt-editor-" + Path.GetRandomFileName());

	/// <summary>
	/// Runs the commands in order and joins their outputs, so a caller can search the combined text
	/// for ERROR or not interactable.
	/// </summary>
	static string Run(params string[] lines) => string.Concat(lines.Select(HostGame.Exec));

	/// <summary>
	/// Reads the node type code at cell (x, y). The tests expect 0 on an empty cell, 1 for a plain
	/// node and 3 for the end anchor.
	/// </summary>
	static int Node(int x, int y) => GridManager.Instance.GetNodeObject(new Vector3(x, y)).nodeType;

	static string Code => GridManager.Instance.GetGridEncoding();

	static EditLevelStateManager Elm => EditLevelStateManager.instance;

	// A finger on (x,y) moved through the given cells and lifted; hold is the wait before moving.
	static void Touch(int x, int y, float hold = 0.05f, params int[] path)
	{
		Run("touch " + x + " " + y, "wait " + hold);
		// The path holds x, y pairs and is read two values at a time, so it must have an even
		// length.
		for (int i = 0; i < path.Length; i += 2) Run("touch " + path[i] + " " + path[i + 1], "wait 0.05");
		Run("release", "wait 0.05");
	}

	static void OpenSlot(int slot)
	{
		// The waits give the menu time to slide and the chosen slot time to load before the next
		// command runs.
		Run("click AcceptPrivacyPolicyButton", "click EditButton", "wait 0.5", "click Slot(Clone) " + slot, "wait 1.1");
	}

	[Fact]
	public void SlotIsEditedTestedWonSavedSharedAndLoadedBack()
	{
		string dir = NewDir();
		HostGame.Start(dir);
		Vector3 menuRig = Camera.main.transform.parent.position;
		float menuSize = Camera.main.orthographicSize;
		OpenSlot(0);
		Assert.True(Elm.Editing);
		Touch(9, 16, 0.7f, 5, 16, 1, 16);                 // long-press the end anchor to (1,16)
		// Code 14 is the bouncer, as the tool test pairs them, and the tap that follows places it
		// at (4,6).
		Run("call EditLevelStateManager.OnDragFromGUI 14");
		Touch(4, 6);
		Run("call EditLevelStateManager.SetTime 30");
		// The end anchor now sits at (1,16), its old cell has gone back to a plain node, and the
		// bouncer is at (4,6).
		Assert.Equal((3, 1, 14), (Node(1, 16), Node(9, 16), Node(4, 6)));
		Assert.Equal("30s", Elm.timeSliderText.text);
		// Share stays off until this level has been passed in test play.
		Assert.False(Elm.shareButton.interactable);

		// Tilting up and then levelling off wins this layout, and the editor comes back with
		// levelPassedOnce set.
		Run("call EditLevelStateManager.Play", "wait 0.5", "tilt 0 1", "wait 2", "tilt 0 0", "wait 2.5");
		Assert.True(Elm.Editing);
		Assert.True(Elm.levelPassedOnce);
		string passed = Code;
		// The level code ends with its time field, which SetTime set to 30.
		Assert.EndsWith("-30", passed);
		// Sharing copies the exact level code to the clipboard, and saving the passed level logs
		// no ERROR.
		Assert.DoesNotContain("ERROR", Run("click ShareButton", "call EditableLevelsManager.SaveCustomLevel"));
		Assert.Equal(passed, UniClipboard.GetText());
		Run("click Slot(Clone) 2", "wait 1.1");          // another slot, never won: no Share, saved as not passed
		Assert.False(Elm.shareButton.interactable);
		// Slot 2 is saved as not passed. Going back to slot 0 turns Share on again, because slot 0
		// was saved as passed.
		Run("click SaveLevelButton", "click Slot(Clone) 0", "wait 1.1");
		Assert.False(SaveDataManager.instance.IsCustomLevelPassed(2));
		Assert.True(Elm.shareButton.interactable);

		Touch(7, 7);                                      // an edit clears the flag, undoing it restores it
		Assert.False(Elm.shareButton.interactable);
		Touch(7, 7);
		Assert.True(Elm.shareButton.interactable);

		Touch(2, 2);
		Run("call EditLevelStateManager.SetTime 50", "call GridManager.Save");
		Assert.Equal((passed, 1), (Code, Node(2, 2)));
		Assert.Equal("30s", Elm.timeSliderText.text);
		Run("call UniClipboard.SetText not-a-level", "click LoadLevelButton");   // no level code: the level stays
		Assert.Equal(passed, Code);
		Assert.True(GridManager.Instance.levelShareFailPanel.Visible);

		// Quitting the editor must put back the menu camera size and rig position recorded before
		// the slot was opened.
		Run("call GameManager.Quit", "wait 1.1");
		Assert.Equal(StateID.MenuStateID, GameManager.CurrentStateID);
		Assert.Equal((menuSize, menuRig), (Camera.main.orthographicSize, Camera.main.transform.parent.position));

		// A second start on the same folder reads the saved slots and their passed flags back from
		// disk.
		HostGame.Start(dir);
		Assert.True(SaveDataManager.instance.IsCustomLevelPassed(0));
		Run("click EditButton", "wait 0.5");
		// Keys each slot button by its label. Labels run from "1" to "10", so slot 0 is "1". A
		// passed slot is painted with the current colour and a slot never saved with locked.
		var slots = Object.FindObjectsOfType<EditableLevelButton>().ToDictionary(b => b.buttonText.text, b => b.buttonText.color);
		Assert.Equal(10, slots.Count);
		Assert.Equal((ColorManager.Instance.GetColor("current"), ColorManager.Instance.GetColor("locked")), (slots["1"], slots["2"]));
		Run("click Slot(Clone) 0", "wait 0.1");
		Assert.Equal(passed, Code);
		Assert.True(Elm.shareButton.interactable);
	}

	[Fact]
	public void TouchesPlaceToggleAndMovePiecesAndZones()
	{
		HostGame.Start(NewDir());
		OpenSlot(0);
		// Code 10 is the key node, as the tool test below pairs them.
		Run("call EditLevelStateManager.OnDragFromGUI 10");
		Touch(5, 8);
		Run("call EditLevelStateManager.OnDragFromGUI 14");
		Touch(3, 5);
		// Three asterisks are placed one click at a time. After the third the counter reads 0 and
		// the tool refuses clicks.
		foreach (var (x, y) in new[] { (1, 5), (1, 9), (6, 3) }) {
			Run("click CollectableTool");
			Touch(x, y);
		}
		Assert.Equal("0", Elm.collectableCounterText.text);
		Assert.Contains("not interactable", Run("click CollectableTool"));
		Run("call EditLevelStateManager.OnDragFromGUI 1");
		Touch(9, 16);                                     // a plain node never overwrites an anchor
		Touch(8, 12);                                     // taps: killer, key colour, bouncer size, asterisk off
		Touch(5, 8);
		Touch(3, 5);
		Touch(6, 3);
		// Tapping the asterisk at (6,3) removes it, which brings the grid count down to 2 and
		// turns the collectable tool back on.
		Assert.Equal((3, 0, 11, 15, 1, 2), (Node(9, 16), Node(8, 12), Node(5, 8), Node(3, 5), Node(6, 3), GridManager.Instance.CollectableInGrid));
		Assert.True(Elm.collectableButton.interactable);
		Touch(8, 12);
		Touch(3, 5, 0.7f, 4, 6);                          // long-press swaps the bouncer with (4,6)
		Assert.Equal((1, 1, 15), (Node(8, 12), Node(3, 5), Node(4, 6)));

		// Tab 1 holds the zone tools. Each zone is dragged from one corner cell to the opposite
		// one.
		Run("call EditLevelStateManager.SetToolTab 1");
		foreach (var (tool, x0, y0, x1, y1) in new[] { ("SLOWGRIDENTITY", 3, 10, 4, 12), ("FASTGRIDENTITY", 6, 5, 8, 6),
			("BLOCKGRIDENTITY", 3, 14, 4, 14), ("LOCKGRIDENTITY", 7, 14, 8, 15), ("REMOVETOOL", 6, 11, 7, 11) }) {
			Run("click " + tool + "Tool");
			Touch(x0, y0, 0.05f, x1, y1);
		}
		Assert.EndsWith("-3A/4C/0-65/86/1-3E/4E/2-7E/8F/3/0-20", Code);
		// The remove tool's drag leaves empty nodes on the cells it crossed.
		Assert.Equal((0, 0), (Node(6, 11), Node(7, 11)));
		Touch(7, 14);                                     // the lock's colour
		Touch(3, 14, 0.7f, 3, 15);                        // the block moves up a row
		Touch(7, 5, 0.7f, 3, 5, 0, 5);                    // the fast zone dropped off the board
		Assert.EndsWith("-3A/4C/0-3F/4F/2-7E/8F/3/1-20", Code);
		Touch(3, 10, 0.7f);                               // the slow zone dropped where it was stays
		Assert.EndsWith("-3A/4C/0-3F/4F/2-7E/8F/3/1-20", Code);
	}

	[Fact]
	public void TestPlayDeathCostsNoLifeAndStopReturnsToEditing()
	{
		HostGame.Start(NewDir());
		OpenSlot(0);
		// Test play must not spend a life, so the count is read before the death and compared
		// after the restart.
		int lives = LivesManager.LivesAvailable;
		// Tilting right from the start kills the player within about a second.
		Run("call EditLevelStateManager.Play", "wait 0.5", "tilt 1 0", "wait 1.3");
		Assert.True(PlayStateManager.instance.player.Dying);
		Run("tilt 0 0", "wait 2");
		Assert.False(PlayStateManager.instance.player.Dying);
		Assert.False(Elm.Editing);
		Assert.Equal(lives, LivesManager.LivesAvailable);
		// After the restart the player is back at its resting scale of 0.1.
		Assert.Equal(Vector3.one * 0.1f, PlayStateManager.instance.player.transform.localScale);
		Run("call EditLevelStateManager.Quit", "wait 1.1");
		Assert.True(Elm.Editing);
		Assert.False(Elm.levelPassedOnce);
		// Stopping test play returns to editing with the camera at size 12 and the passed flag
		// clear, since the level was not won.
		Assert.Equal(12f, Camera.main.orthographicSize);
	}

	[Fact]
	public void BlocksBesideTheStartStopADragTowardThem()
	{
		HostGame.Start(NewDir());
		OpenSlot(0);
		// Start (5,5) and end (1,1), so the player starts facing left and down; blocks on (6,5) and (5,6).
		char[] cells = SaveData.emptyLevel.Substring(0, 198).ToCharArray();
		(cells[11], cells[55], cells[169]) = ('3', '2', '1');
		// The loaded code adds start, end, two block zones and a time to the grid part. Joystick
		// control is switched on so that the drags below steer the player.
		Run("call UniClipboard.SetText " + new string(cells) + "-11-910-65/65/2-56/56/2-60", "click LoadLevelButton",
			"call OptionManager.ToggleJoystickControl", "call EditLevelStateManager.Play", "wait 1");
		Transform player = PlayStateManager.instance.player.transform;
		// Keeps only the collidables that carry a block entity.
		var blocks = Collidable.collidables.Where(c => c.GetComponent<BlockGridEntity>()).ToList();
		Assert.Equal(2, blocks.Count);                    // 1.8 wide in the first levels: the start is 0.1 from each
		Assert.All(blocks, b => Assert.Equal(0.01f, b.GetSmallestDistanceFromEdge(player.position), 4));
		Run("touch 1 9", "wait 0.05", "touch 9 9");       // a long drag right turns the shape over toward a block
		// While the drag toward a block is held, the scale is sampled every 0.03 s and may never
		// go below -0.1 on that axis.
		for (int i = 0; i < 6; i++) {
			Run("wait 0.03");
			Assert.True(player.localScale.x >= -0.1f, "x " + player.localScale.x);
		}
		Run("release", "wait 0.1", "touch 5 1", "wait 0.05", "touch 5 9");
		for (int i = 0; i < 6; i++) {
			Run("wait 0.03");
			Assert.True(player.localScale.y >= -0.1f, "y " + player.localScale.y);
		}
		// After both drags the player is still unturned, at 0.1 on each axis.
		Assert.Equal(0.1f, player.localScale.x, 3);
		Assert.Equal(0.1f, player.localScale.y, 3);
	}

	[Fact]
	public void EditorToolsPlaceTheirNodeAnywhereInside()
	{
		HostGame.Start(NewDir());
		OpenSlot(0);
		// Picking a node tool puts exactly one node of its code on the grid.
		foreach (var (tool, code) in new[] { ("BOUNCENODE", 14), ("KEYNODE", 10), ("SWITCHNODE", 9) }) {
			Run("click " + tool + "Tool");
			Assert.Single(GridManager.Instance.gridObject.NodeObjects.Cast<NodeObject>(), n => n.nodeType == code);
		}
		// After 100 random killer placements, column 9 must still hold an empty cell. This shows
		// that random placement reaches the last inner column without filling it.
		for (int i = 0; i < 100; i++) GridManager.Instance.SetRandomNode(Consts.KillerObject);
		var columns = Enumerable.Range(1, 16).SelectMany(y => Enumerable.Range(1, 9).Where(x => Node(x, y) == 0)).Distinct().ToList();
		Assert.Contains(9, columns);
	}

	[Fact]
	public void LevelCodeDecodesIntoNodeClassesAndEncodesBack()
	{
		HostGame.Start(NewDir());
		GridObject grid = GridManager.Instance.gridObject;
		string code = SaveData.emptyLevel.Substring(0, 198).Remove(23, 4).Insert(23, "ADEG").Remove(45, 3).Insert(45, "509")
			+ "-11-910-22/35/0-57/68/3/2-Z5";
		// Decode reads the code and ResetGrid builds node objects from it. Encode must then give
		// back the same string.
		grid.Decode(code);
		GridManager.Instance.ResetGrid();
		Assert.Equal(code, grid.Encode());
		// The time field Z5 reads as -5, because a leading Z marks a negative base-32 value.
		Assert.Equal(-5f, grid.time);
		Assert.IsType<KeyObject>(GridManager.Instance.GetNodeObject(new Vector3(3, 2)));
		Assert.Equal((10, 13, 14, 16, 5, 9, 0), (Node(3, 2), Node(4, 2), Node(5, 2), Node(6, 2), Node(5, 4), Node(7, 4), Node(6, 4)));
		Assert.IsType<BounceObject>(GridManager.Instance.GetNodeObject(new Vector3(6, 2)));
		Assert.IsType<SwitchObject>(GridManager.Instance.GetNodeObject(new Vector3(7, 4)));
		Assert.Equal((new Vector2(9, 16), 2), (grid.endPosition, grid.GetGridEntitiesInGame().Count));
		Assert.IsType<LockGridEntity>(grid.GetGridEntitiesInGame()[1]);
		Assert.Same(grid.NodeObjects[1, 1], grid.GetNodeObject(12));   // a flat index counts row by row
	}

	[Fact]
	public void Base32CodesCarryNegativeValues()
	{
		// 100 is 3 × 32 + 4, which gives "34". A leading Z makes it negative, and 32 carries over
		// to "10".
		Assert.Equal(("34", "Z34", "0", "V", "10"), (Utilities.IntToBase32(100), Utilities.IntToBase32(-100), Utilities.IntToBase32(0),
			Utilities.IntToBase32(31), Utilities.IntToBase32(32)));
		Assert.Equal((-100, 31, -1), (Utilities.Base32ToInt("Z34"), Utilities.Base32ToInt("V"), Utilities.Base32ToInt("Z1")));
		// Round-trips values from -1100 to 1100 in steps of 7 to cover both signs and several
		// digit counts.
		for (int i = -1100; i <= 1100; i += 7) Assert.Equal(i, Utilities.Base32ToInt(Utilities.IntToBase32(i)));
	}
}
