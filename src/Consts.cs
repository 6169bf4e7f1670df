/// <summary>
/// Node codes of the level's node table, one base-32 digit per cell. Keys and bouncers take a
/// range: the base code plus the key colour (0 to 3) or the bouncer size (0 to 2).
/// </summary>
public static class Consts {
	public const int KillerObject = 0;
	public const int Background = 1;
	public const int StartObject = 2;
	public const int EndObject = 3;
	public const int CollectableObject = 5;
	// The editor's ToolType.SWITCHNODE.
	public const int SwitchObject = 9;
	public const int KeyObject = 10;
	public const int NumberOfKeyTypes = 4;
	public const int BounceObject = 14;
	public const int NumberOfBounceTypes = 3;
}
