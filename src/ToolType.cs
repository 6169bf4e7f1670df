/// <summary>
/// Node tool kinds with fixed numeric values 2, 5 and 9.
/// </summary>
public enum ToolType {
	BOUNCENODE = 2,
	KEYNODE = 5,
	SWITCHNODE = 9
}
