/// <summary>
/// Tools that can be dragged in the editor: entity kinds and removal.
/// </summary>
public enum DragToolType {
	SLOWGRIDENTITY,
	FASTGRIDENTITY,
	BLOCKGRIDENTITY,
	LOCKGRIDENTITY,
	REMOVETOOL
}
