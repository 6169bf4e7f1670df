using UnityEngine;

/// <summary>
/// Signs the player in to the platform's social service at start; achievements and leaderboards
/// report only after AutenticationSuccess.
/// </summary>
public class SocialManager : MonoBehaviour {
	private static SocialManager socialManager;

	public static SocialManager Instance {
		get {
			if (!socialManager) {
				socialManager = FindObjectOfType<SocialManager>();
				if (!socialManager)
					Debug.LogError("No active instance of the SocialManager script found");
			}
			return socialManager;
		}
	}

	public bool AutenticationSuccess { get; private set; }

	void Awake() {
		// Kept across scene loads, like the AchievementManager that reads it.
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		Social.localUser.Authenticate(success => {
			AutenticationSuccess = success;
			Debug.Log(success ? "Authentication successful" : "Authentication failed");
		});
	}
}
