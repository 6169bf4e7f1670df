/// <summary>
/// Transitions between game states: play, pause, menu, game over, replay, quit and edit.
/// </summary>
public enum Transition {
	NullTransition,
	PlayTransition,
	MenuTransition,
	PauseTransition,
	UnPauseTransition,
	GameOverTransition,
	ReplayTransition,
	QuitTransition,
	PlayEditTransition,
	EditPlayTransition,
	MenuEditTransition,
	EditMenuTransition
}
