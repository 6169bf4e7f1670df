/// <summary>
/// Clipboard through the platform's board, made on first use: AndroidBoard on an Android device,
/// EditorBoard (Unity's system copy buffer) elsewhere.
/// </summary>
public class UniClipboard {
	static IBoard board;

	static IBoard Board {
		get {
			if (board == null) {
#if UNITY_ANDROID && !UNITY_EDITOR
				board = new AndroidBoard();
#else
				board = new EditorBoard();
#endif
			}
			return board;
		}
	}

	public static void SetText(string str) {
		Board.SetText(str);
	}

	public static string GetText() {
		return Board.GetText();
	}
}
