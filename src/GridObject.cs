/*
 * Holds one 11 by 18 level as a flat table of node type codes, together with the start and end
 * cells, a list of grid entity encodings and a time value. Decode fills this state from a
 * dash-separated level code, and Encode writes it back in the same field order. GenerateGridObject
 * resets it to an empty bordered layout. GenerateGrid turns the state into NodeObject instances
 * and decoded GridEntity objects parented under the GridManager, then runs the Dijkstra distance
 * pass. Either Decode or GenerateGridObject has to run before GenerateGrid, which GridManager
 * arranges through ResetGrid.
 */
#pragma warning disable
using System.Collections.Generic;
using System;
using UnityEngine;

public class GridObject : MonoBehaviour {

	[SerializeField] //Used to dubug in editor window
	int[] activeNodesTable;
	/// <summary>
	/// Indexed [x, y]; GenerateGrid replaces it with a new array on every rebuild.
	/// </summary>
	private NodeObject[,] nodeObjects;

	public Vector2 startPosition;
	public Vector2 endPosition;

	private List<GridEntity> gridEntitiesInGame = new List<GridEntity>();
	/// <summary>
	/// Cell positions of the collectables in the order GenerateGrid met them; the list position is
	/// the collectable's index.
	/// </summary>
	private List<Vector2> collectableIndexes = new List<Vector2>();

	/// <summary>
	/// Encoded entities, one string per entity. These are the source for gridEntitiesInGame and the
	/// Encode output.
	/// </summary>
	[SerializeField]//Used to dubug in editor window
	private List<string> gridEntities = new List<string>();


	private const int width = 11;
	private const int height = 18;

	public bool readSeed;
	public string seed;
	public int collectableInGrid;

	public bool reset = true;
	/// <summary>
	/// Written into level codes; a negative value is encoded with a Z prefix.
	/// </summary>
	public float time = 10;

	public NodeObject[,] NodeObjects {
		get {
			return nodeObjects;
		}
	}

	/// <summary>
	/// Gets the node object at a certain node position, will log an exception and return null if the position is out of grid.
	/// </summary>
	/// <returns>The node object.</returns>
	/// <param name="nodePosition">Node position.</param>
	public NodeObject GetNodeObject(Vector2 nodePosition) {
		// Coordinates are rounded to the nearest cell, so (2.6, 3.4) reads nodeObjects[3, 3].
		try {
			return nodeObjects[Mathf.RoundToInt(nodePosition.x), Mathf.RoundToInt(nodePosition.y)];
		} catch (Exception e) {
			Debug.LogError(e);
			return null;
		}
	}

	public NodeObject GetNodeObject(int index) {
		try {
			return nodeObjects[index % width, index / width];
		} catch (Exception e) {
			Debug.LogError(e);
			return null;
		}
	}

	/// <summary>
	/// Scans column by column and matches the exact type, so a subclass of StartObject would not be
	/// found; returns null when there is no match. GetEndNodeObject works the same way.
	/// </summary>
	public NodeObject GetStartNodeObject() {
		NodeObject nodeObject;
		for (int x = 0; x < nodeObjects.GetLength(0); x++) {
			for(int y = 0; y < nodeObjects.GetLength(1); y++) {
				nodeObject = nodeObjects[x,y];
				if(nodeObject.GetType() == typeof(StartObject)) {
					return nodeObject;
				}
			}
		}
		return null;
	}

	public NodeObject GetEndNodeObject() {
		NodeObject nodeObject;
		for (int x = 0; x < nodeObjects.GetLength(0); x++) {
			for(int y = 0; y < nodeObjects.GetLength(1); y++) {
				nodeObject = nodeObjects[x,y];
				if(nodeObject.GetType() == typeof(EndObject)) {
					return nodeObject;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns startposition of grid
	/// </summary>
	/// <returns>The start position.</returns>
	public Vector3 GetStartPosition() {
		return startPosition;
	}

	/// <summary>
	/// Returns endposition of grid
	/// </summary>
	/// <returns>The end position.</returns>
	public Vector3 GetEndPosition() {
		return endPosition;
	}

	/// <summary>
	/// Returns width of grid
	/// </summary>
	/// <returns>The width.</returns>
	public int GetWidth() {
		return width;
	}

	/// <summary>
	/// Returns height of grid
	/// </summary>
	/// <returns>The height.</returns>
	public  int GetHeight() {
		return height;
	}

	public List<string> GetGridEntities() {
		return gridEntities;
	}

	public float GetTime() {
		return time;
	}

	public List<GridEntity> GetGridEntitiesInGame() {
		return gridEntitiesInGame;
	}

	/// <summary>
	/// GenerateGrid scans rows bottom-up and left to right, so collectables are numbered in that
	/// order; an unknown position gives -1.
	/// </summary>
	public int GetCollectableIndex(Vector2 collectablePosition) {
		if(collectableIndexes.Contains(collectablePosition)) {
			return collectableIndexes.IndexOf(collectablePosition);
		}
		return -1;
	}

	public void SetActiveNodesTableItem(Vector2 index, int nodeType) {
		// Only three collectables (type 5) are counted; a cell that already holds one is not counted
		// again, and replacing one with another type lowers the count.
		if(collectableInGrid < 3 && nodeType == Consts.CollectableObject && activeNodesTable[(int)index.x + (int)index.y * 10] != Consts.CollectableObject) collectableInGrid ++;
		if(nodeType != Consts.CollectableObject && activeNodesTable[(int)index.x + (int)index.y * 10] == Consts.CollectableObject) collectableInGrid --;
		activeNodesTable[(int)index.x + (int)index.y * 10] = nodeType;
	}

	public void SetNode(NodeObject nodeObject) {
		nodeObjects[(int)nodeObject.GetIntPosition().x,(int)nodeObject.GetIntPosition().y] = nodeObject;
	}

	public void SetTime(float _time) {
		time = _time;
	}

	/// <summary>
	/// Generates a grid with the height and width set, walls on the border and the start and end slots.
	/// </summary>
	public void GenerateGridObject() {
		// For example, with width 11 and height 18, start is (1, 1) and end is (1 + 8, 1 + 15) =
		// (9, 16).
		collectableInGrid = 0;
		startPosition = Vector2.one;
		endPosition = Vector2.one + Vector2.up * (height -3) + Vector2.right * (width - 3);
		activeNodesTable = new int[width * height];

		// Entity encodings, collectable positions and live entities are all emptied, leaving only
		// border, start and end cells.
		gridEntities.Clear();
		collectableIndexes.Clear();
		gridEntitiesInGame.Clear();

		for(int j = 0; j < height; j++) {
			for(int i = 0; i < width; i++) {
				activeNodesTable[i + j * width] = Consts.Background;
				if(i == 0 || j == 0 || i == width - 1 || j == height -1) {
					activeNodesTable[i + j * 10] = Consts.KillerObject;
				}
				if(i == (int)startPosition.x && j == (int)startPosition.y) {
					activeNodesTable[i + j * 10] = Consts.StartObject;
				} else if(i == (int)endPosition.x && j == (int)endPosition.y) {
					activeNodesTable[i + j * 10] = Consts.EndObject;
				}
			}
		}
	}

	/// <summary>
	/// Uses the active nodes table to generate all the NodeObjects and place them in the nodeObject array.
	/// </summary>
	public void GenerateGrid() {
		collectableInGrid = 0;
		collectableIndexes.Clear();
		// Removes every child of the GridManager's transform, which is where the entities created
		// below are parented. Unity's Destroy takes effect at the end of the frame.
		foreach(Transform child in GridManager.GetInstance().transform) {
			Destroy(child.gameObject);
		}
		nodeObjects = new NodeObject[width, height];

		gridEntitiesInGame.Clear();
		foreach(string gridEntity in gridEntities) {
		    GridEntity ge = GridEntity.Decode(gridEntity);
			gridEntitiesInGame.Add(ge);
			ge.transform.parent = GridManager.GetInstance().transform;
		}

		for(int j = 0; j < height; j++) {
			for(int i = 0; i < width; i++) {
				// Collectables are kept up to the third one found in scan order. Later ones become
				// background both in the table and in the scene, so they also drop out of later
				// encodings.
				if(activeNodesTable[i + j * 10] == Consts.CollectableObject) {
					collectableInGrid ++;
					if(collectableInGrid > 3) {
						activeNodesTable[i + j * 10] = Consts.Background;
						nodeObjects[i,j] = NodeObject.GenerateNode(Consts.Background, new Vector3(i, j, 0));
						continue;
					}
					collectableIndexes.Add(new Vector2(i, j));
				}
				nodeObjects[i,j] = NodeObject.GenerateNode(activeNodesTable[i + j * 10], new Vector3(i, j, 0));
			}
		}
		// Runs after every cell is filled, because the distance pass needs the whole grid.
		DijkstraDistance.CalculateDistance();
	}

	public List<NodeObject> GetClosestNodeObjects(Vector2 position, int range, Type type) {
		int x = (int)position.x;
		int y = (int)position.y;
		List<NodeObject> listOfObjects = new List<NodeObject>();
		// Scans from -range to range on both axes.
		for(int i = -range; i <= range; i++) {
			for(int j = -range; j <= range; j++) {
				if(x + i < nodeObjects.GetLength(0) && x + i >= 0 && y + j < nodeObjects.GetLength(1) && y + j >= 0) {
					// The type must match exactly. For example, range 1 at (0, 0) checks only the
					// four cells that lie inside the grid.
					if(nodeObjects[x + i, y + j].GetType() == type) {
						listOfObjects.Add(nodeObjects[x + i, y + j]);
					}
				}
			}
		}
		return listOfObjects;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// NodeObject.ToggleNode returns the node to store, which may be a different object from the
	/// one toggled.
	/// </summary>
	public void ToggleNode(Vector2 nodePosition) {
		int x = (int)nodePosition.x;
		int y = (int)nodePosition.y;
		nodeObjects[x, y] = nodeObjects[x, y].ToggleNode();
	}

	/// <summary>
	/// Only the encoding list changes; a tool type not in the switch adds nothing, and errors from
	/// the encoders are logged and swallowed.
	/// </summary>
	public void AddGridEntity(Vector3 startPosition, Vector3 endPosition, int toolType) {
		try {
			switch(toolType) {
				case (int)DragToolType.SLOWGRIDENTITY: gridEntities.Add(SlowGridEntity.GenerateEncoding(startPosition, endPosition)); break;
				case (int)DragToolType.FASTGRIDENTITY: gridEntities.Add(FastGridEntity.GenerateEncoding(startPosition, endPosition)); break;
				case (int)DragToolType.BLOCKGRIDENTITY: gridEntities.Add(BlockGridEntity.GenerateEncoding(startPosition, endPosition)); break;
				case (int)DragToolType.LOCKGRIDENTITY: gridEntities.Add(LockGridEntity.GenerateEncoding(startPosition, endPosition)); break;
			}
		} catch(Exception e) {
			Debug.LogError(e);
		}

	}
	
	/// <summary>
	/// List.Remove drops only the first equal string, so one of two identical entity encodings
	/// stays.
	/// </summary>
	public void RemoveGridEntity(GridEntity gridEntity) {
		gridEntitiesInGame.Remove(gridEntity);
		gridEntities.Remove(gridEntity.GetGridEntityEncoding());
	}

	/// <summary>
	/// An encoding that is not in the list gives IndexOf -1, and the indexer then throws.
	/// </summary>
	public void ModifyGridEntity(string prevGridEntityEncoding, string gridEntityEncoding) {
		gridEntities[gridEntities.IndexOf(prevGridEntityEncoding)] = gridEntityEncoding;
	}

	/// <summary>
	/// One base-32 character per cell, so 198 characters for the 11 by 18 table.
	/// </summary>
	public string GetBinary() {
		string nodeTable = string.Empty;
		foreach(int i in activeNodesTable) {
			nodeTable += Utilities.IntToBase32(i);
		}
		return nodeTable;
	}

	/// <summary>
	/// The layout is table, start, end, each entity and then time, joined by dashes. A time of -5
	/// ends the code with "Z5", and a time of 10 ends it with "10".
	/// </summary>
	public string Encode() {
		string encodedString = GetBinary();
		encodedString += "-";
		encodedString += Utilities.IntToHex((int)GetStartPosition().x) + string.Empty + Utilities.IntToHex((int)GetStartPosition().y);
		encodedString += "-";
		encodedString += Utilities.IntToHex((int)GetEndPosition().x) + string.Empty + Utilities.IntToHex((int)GetEndPosition().y);
		foreach(string gridEntityEncoding in gridEntities) {
			encodedString += "-";
			encodedString += gridEntityEncoding;
		}
		encodedString += "-" + (Mathf.Sign(time) >= 0?((int)time).ToString():"Z"+((int)Math.Abs(time)).ToString());
		return encodedString;
	}

	/// <summary>
	/// Malformed input throws here, for example from int.Parse on a non-numeric time or from a
	/// missing segment; GridManager.Save relies on this to reject pasted text.
	/// </summary>
	public void Decode(string input) {
		string[] splitString = input.Split('-');

		int index = 0;
		activeNodesTable = new int[width * height];
		foreach(char c in splitString[0]) {
			activeNodesTable[index] = Utilities.Base32ToInt(c + string.Empty);
			index ++;
		}
		startPosition = new Vector2(Utilities.Base32ToInt(splitString[1][0].ToString()), Utilities.Base32ToInt(splitString[1][1].ToString()));
		endPosition = new Vector2(Utilities.Base32ToInt(splitString[2][0].ToString()), Utilities.Base32ToInt(splitString[2][1].ToString()));
		gridEntities.Clear();
		// Every segment between the end cell and the final time segment is taken as an entity
		// encoding.
		for(int i = 3; i < splitString.Length - 1; i++) {
			gridEntities.Add(splitString[i]);
		}

		if(splitString[splitString.Length -1][0] == 'Z') {
			splitString[splitString.Length -1] = splitString[splitString.Length -1].Substring(1);
			time = -int.Parse(splitString[splitString.Length -1]);
		} else {
			time = int.Parse(splitString[splitString.Length -1]);
		}
	}
}
