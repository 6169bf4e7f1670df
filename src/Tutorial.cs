using UnityEngine;

/// <summary>
/// One level's tutorial overlay. TutorialManager activates it and calls Enter, and a tap ends it.
/// It points with some of TutorialManager's hands and may loop the tutorial asterisk (the
/// tutorial copy of CollectableWinGUI).
/// </summary>
public class Tutorial : MonoBehaviour {
	public GameObject[] hands;
	public bool animateCollectable;

	public void Enter() {
		foreach (GameObject hand in hands)
			hand.SetActive(true);
		if (animateCollectable)
			EventManager.TriggerEvent("animateTutorialCollectable");
	}

	/// <summary>
	/// Also called for a tutorial that is not shown, at every win and end of game.
	/// </summary>
	public void EndTutorial() {
		foreach (GameObject hand in hands)
			hand.SetActive(false);
		if (animateCollectable)
			EventManager.TriggerEvent("stopAnimateTutorialCollectable");
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Enter shows the tutorial from its beginning every time, so there is nothing to rewind.
	/// </summary>
	public void Reset() {
	}
}
