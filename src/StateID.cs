/// <summary>
/// Game state identifiers with explicit values; no state uses 4.
/// </summary>
public enum StateID {
	NullStateID = 0,
	MenuStateID = 1,
	PlayStateID = 2,
	PauseStateID = 3,
	GameOverStateID = 5,
	EditLevelStateID = 6
}
