/// <summary>
/// Special abilities a player can have, with OFF meaning none.
/// </summary>
public enum Ability {
	OFF,
	IMMORTALITY,
	INFINITY,
	REVIVE
}
