/// <summary>
/// Kinds of store button: watch an ad or buy credit.
/// </summary>
public enum StoreButtonTypes {
	ADBUTTON,
	CREDITBUTTON
}
