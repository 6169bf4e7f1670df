/// <summary>
/// Speed snapshot choices: normal, slow or fast.
/// </summary>
public enum SelectedSnapshot {
	NORMAL,
	SLOW,
	FAST
}
