using UnityEngine;

/// <summary>
/// Slide zone that only sets its tag and material; it has no collider or behaviour here.
/// </summary>
public class SlideGridEntity : GridEntity {
	/// <summary>
	/// Generates a encoded mask for the SlideGridEntity.
	/// </summary>
	/// <returns>Encoded string of parameters.</returns>
	/// <param name="startPos">Start position of the SlideGridEntity.</param>
	/// <param name="endPos">End position of the SlideGridEntity.</param>
	public static string GenerateEncoding(Vector3 startPos, Vector3 endPos) {
		return Encode(startPos, endPos);
	}

	/// <summary>
	/// Sets up the SlideGridEntity with a encoding from a string.
	/// </summary>
	/// <param name="gridEntityEncoding">Encoded string.</param>
	public override void SetUpGridEntity(string gridEntityEncoding) {
		this.gameObject.tag = "SlideGridEntity";
		base.gameObject.name = this.gameObject.tag;
		this.GetComponent<MeshRenderer>().material = GridManager.GetInstance().fastMaterial;
		base.SetUpGridEntity(gridEntityEncoding);
	}

	/// <summary>
	/// Generates a SlideGridEntity from position, scale and encoding.
	/// </summary>
	/// <returns>The generated SlideGridEntity.</returns>
	/// <param name="position">The position of the SlideGridEntity.</param>
	/// <param name="scale">The scale of the SlideGridEntity.</param>
	/// <param name="gridEntityEncoding">Grid entity encoding.</param>
	public static GridEntity Generate(Vector3 position, Vector3 scale, string gridEntityEncoding) {
		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		obj.transform.position = position;
		obj.transform.localScale = scale;
		SlideGridEntity gridEntity = obj.AddComponent<SlideGridEntity>();
		gridEntity.SetUpGridEntity(gridEntityEncoding);
		return gridEntity;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void ToggleEntity() {

	}

	/// <summary>
	/// Type id 4 marks a slide zone; each corner is x then y in base 32, one character per
	/// coordinate.
	/// </summary>
	private static string Encode(Vector3 startPos, Vector3 endPos) {
		string encodedString = string.Empty;
		encodedString += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
		encodedString += "/";
		encodedString += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
		encodedString += "/4";
		return encodedString;
	}
}
