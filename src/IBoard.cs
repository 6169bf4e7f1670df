/// <summary>
/// Platform clipboard access: set text and read it back.
/// </summary>
interface IBoard {
	void SetText(string str);
	string GetText();
}
