/// <summary>
/// Which end of a tween is eased: start, end or both.
/// </summary>
public enum Ease {
	IN,
	OUT,
	INOUT
}
