/// <summary>
/// The four directions on the screen plane.
/// </summary>
public enum Direction {
	LEFT,
	UP,
	RIGHT,
	DOWN
}
