/*
 * Loads level codes, drives the shared grid and records level results, acting as a scene-wide
 * singleton. Awake reads the level list into a fixed array. Start and SetCurrentLevel decode one
 * code into the GridObject, and ResetGrid rebuilds nodes, player, collectibles and sound from that
 * state. Most queries pass straight through to the GridObject. The progress methods read the
 * Dijkstra distances that the grid computes on each rebuild, and wins, bouncer hits and
 * collectibles feed SaveDataManager and the statistics managers.
 */
#pragma warning disable
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using System;
public class GridManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake to run; the static accessors return it.
	/// </summary>
	private static GridManager instance;
	/// <summary>
	/// Percentage threshold that CheckReviveCondition compares against FillPercentage.
	/// </summary>
	[Range(0, 100)]
	public int distanceForRevive;

	public Transform cross;
	public Transform key;
	public Transform collectable;

	public Player player;
	public GridObject gridObject;
	public Material fastMaterial;
	public Material slowMaterial;
	public Material transparentMaterial;
	public Material normalMaterial;
	public Material pickupMaterial;

	public int CollectableInGrid {
		get {
			return gridObject.collectableInGrid;
		} 
	}

	public static GridManager Instance {
		get {
			return instance;
		}
	}

	public static GridManager GetInstance() {
		return instance;
	}

	public GridObject GetGridObject() {
		return gridObject;
	}

	public NodeObject[] GetAllNodes() {
		// GetNodeObject(int) maps index to (index % 11, index / 11), so this array holds every
		// cell once, row by row.
		NodeObject[] nodeObjects = new NodeObject[gridObject.GetWidth() * gridObject.GetHeight()];
		for(int i = 0; i < nodeObjects.Length; i++) {
			nodeObjects[i] = gridObject.GetNodeObject(i);
		}
		return nodeObjects;
	}

	public GridEntity[] GetAllGridEntities() {
		// A scene-wide search for active GridEntity components, so the result can include entities
		// that the GridObject's list does not hold.
		GridEntity[] entities = new GridEntity[FindObjectsOfType<GridEntity>().Length];
		int counter = 0;
		foreach(GridEntity gE in FindObjectsOfType<GridEntity>()) {
			entities[counter++] = gE;
		}
		return entities;
	}

	public Vector3 GetStartPosition() {
		return gridObject.GetStartPosition();
	}

	public Vector3 GetEndPosition() {
		return gridObject.GetEndPosition();
	}

	public NodeObject GetNodeObject(Vector3 position) {
		return gridObject.GetNodeObject(position);;
	}

	public Action onNextLevel;

	private int currentLevel;

	public Panel levelShareFailPanel;

	public List<KillerObject> killerObjects;

	public int GetCurrentLevel() {
		return currentLevel;
	}
	public bool GetCurrentLevelCheatState() {
		return SaveDataManager.instance.IsLevelCheatedLevel(currentLevel);
	}

	private List<int> collectedCollectibles = new List<int>();

	/// <summary>
	/// Entities are checked in list order, so where entities overlap, the first one listed decides;
	/// GetOverlayingGridEntity uses the same order.
	/// </summary>
	public bool IsUnderGridEntity(NodeObject nodeObject) {
		foreach(GridEntity gridEntity in gridObject.GetGridEntitiesInGame()) {
			if(gridEntity.ContainsNodeObject(nodeObject))
				return true;
		}
		return false;
	}

	public GridEntity GetOverlayingGridEntity(NodeObject nodeObject) {
		foreach(GridEntity gridEntity in gridObject.GetGridEntitiesInGame()) {
			if(gridEntity.ContainsNodeObject(nodeObject))
				return gridEntity;
		}
		return null;
	}

	public string GetGridEncoding() {
		return gridObject.Encode();
	}

	public int GetMaxLevel() {
		return maxLevel;
	}

	public List<GridEntity> GetGridEntitiesAtPosition(Vector3 position) {
		List<GridEntity> gridEntities = new List<GridEntity>();
		foreach(GridEntity gridEntity in gridObject.GetGridEntitiesInGame()) {
			if(gridEntity.ContainsNodeObject(position)) {
				gridEntities.Add(gridEntity);
			}
		}
		return gridEntities;
	}

	/// <summary>
	/// Level codes indexed by level number, 0 to 99, filled in Awake.
	/// </summary>
	string[] levels = new string[100];
	public float maxDijkstraDistance;
	/// <summary>
	/// Decoding replaces the node table, start, end, entity encodings and time; ResetGrid then
	/// rebuilds the scene from them.
	/// </summary>
	public void SetGridObjectLevelCode(int levelNumber) {
		gridObject.Decode(levels[levelNumber]);
		ResetGrid();
	}

	public void SetActiveNodesTableItem(Vector2 index, int nodeType) {
		gridObject.SetActiveNodesTableItem(index, nodeType);
	}

	public void SetNode(NodeObject nodeObject) {
		gridObject.SetNode(nodeObject);
	}
	
	/// <summary>
	/// Integer Random.Range excludes its maximum, so x runs 1 to 9 and y 1 to 16, inside the
	/// border. A cell whose type is 2 or more is skipped by recursing to try another random cell.
	/// </summary>
	public void SetRandomNode(int nodeType) {
		int x = UnityEngine.Random.Range(1,10);
		int y = UnityEngine.Random.Range(1,17);
		Vector3 position = new Vector3(x, y, 0);
		if(GetNodeObject(position).nodeType < 2) {
			GetNodeObject(position).OnNodeSelected(nodeType);
		} else {
			SetRandomNode(nodeType);
		}
	}

	/// <summary>
	/// The level is saved before it is decoded, so the stored current level matches what gets
	/// shown.
	/// </summary>
	public void SetCurrentLevel(int currentLevel) {
		this.currentLevel = currentLevel;
		SaveDataManager.instance.SaveCurrentLevel(currentLevel);
		SetGridObjectLevelCode(currentLevel);
	}

	public List<int> CollectedCollectibles {
		get {
			return collectedCollectibles;
		}
	}

	private int bouncersHitThisLevel;
	/// <summary>
	/// ResetGrid sets the counter back to zero, so the statistic holds the best count for a single
	/// level. It is written and saved only when beaten; for example, a stored 4 changes on the
	/// fifth hit.
	/// </summary>
	public void IncrementBouncerHitThisLevel() {
		this.bouncersHitThisLevel ++;
		if(GameStatisticsManager.GetStatistic("maxBouncersHitInOneLevel") < bouncersHitThisLevel) {
			AchievementManager.SetStatistic("maxBouncersHitInOneLevel", bouncersHitThisLevel);
			GameStatisticsManager.instance.SaveData();
		}
	}

	private int maxLevel;
	// Use this for initialization
	void Awake () {
		if(instance == null) {
			instance = this;
		} else if(instance != this){
			Destroy (this);
		} 
		// Each line of the Levels text asset is one level code, and maxLevel counts the lines. For
		// example, 30 lines fill slots 0 to 29 and set maxLevel to 30. A trailing newline yields
		// an empty last entry that is counted too.
		string storedLevels = (Resources.Load("Levels") as TextAsset).text;
		string[] splitLevels = storedLevels.Split('\n');
		int i = 0;
		foreach(string level in splitLevels) {
			levels[i++] = level;
		}
		maxLevel = i;
		// The remaining slots up to 100 get one fixed code, so any level number in range has
		// something to decode.
		for(int j = i; j < 100; j++) {
			levels[j] = "000000000002111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111130000000000011111111111111111-11-910-20";
		}
	}
	
	void Start () {
		// Resumes at the level stored in the save data.
		currentLevel = SaveDataManager.LocalCopyOfData.CurrentLevel;
		SetGridObjectLevelCode(currentLevel);
		ResetGrid();
	}

	/// <summary>
	/// Indexes gather until ResetGrid clears them; on a win, SetCurrentLevelDataOnWin hands the
	/// list to SaveLevelData.
	/// </summary>
	public void AddCollectedCollectable(int index) {
		this.collectedCollectibles.Add(index);
		EventManager.TriggerEvent("updateCollectable");
	}

	public void SetCurrentLevelDataOnWin() {
		// Immortality among the selected abilities gives 2 and stops the scan. Infinity without
		// immortality gives 1, and neither gives 0.
		int cheatLevel = 0;
		foreach(Ability a in AbilityManager.SelectedAbility) {
			if(a == Ability.IMMORTALITY) {
				cheatLevel = 2;
				break;
			} else if(a == Ability.INFINITY) {
				cheatLevel = cheatLevel==2?cheatLevel:1;
			}
		}

		// Unlocks the next level only when the won level is the highest unlocked one. With
		// MaxUnlockedLevel 5, winning level 5 makes it 6, while winning level 3 leaves it at 5.
		if (SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel == currentLevel) {
			SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel++;
		}
		SaveDataManager.instance.SaveLevelData(currentLevel, cheatLevel, this.collectedCollectibles);


		AchievementManager.SetStatistic("maxUnlockedLevel", SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel);
		AchievementManager.SetStatistic("numberOfLevelsCheated", SaveDataManager.instance.GetNumberOfCheatedLevels());
		AchievementManager.SetStatistic("numberOfColectableCollected",SaveDataManager.instance.GetNumberOfCollectedCollectables());
		AchievementManager.IncrementStatistic("timesWon");
		GameStatisticsManager.instance.SaveData();
	}

	public void Bounce() {
		((StartObject)gridObject.GetStartNodeObject()).Bounce();
		((EndObject)gridObject.GetEndNodeObject()).Bounce();
	}

	public void Share() {
		UniClipboard.SetText(gridObject.Encode());
	}

	public void Save() {
		// Loads a pasted level code from the clipboard; text that does not decode restores the
		// level being edited and shows the fail panel.
		string levelEncoding = gridObject.Encode();
		try {
			gridObject.Decode(UniClipboard.GetText());
			Instance.ResetGrid();
		} catch(Exception) {
			gridObject.Decode(levelEncoding);
			Instance.ResetGrid();
			levelShareFailPanel.ShowPanel();
			return;
		}
		// Reached only after the clipboard text decoded, so the editor takes the pasted level's
		// time and is marked edited.
		EditLevelStateManager.instance.SetTime(gridObject.time);
		((EditLevelState)EditLevelStateManager.instance.state).LevelEdited();
	}

	/// <summary>
	/// GenerateGrid must run first, because it rebuilds the nodes and can rewrite the node table
	/// that the encoding below is taken from.
	/// </summary>
	public void ResetGrid() {
		gridObject.GenerateGrid();
		player.ResetPlayer();
		collectedCollectibles.Clear();
		EventManager.TriggerEvent("resetCollectable");
		// The encoding is taken after GenerateGrid has turned any collectable past the third into
		// background.
		SoundManager.Init(GetGridEncoding());
		bouncersHitThisLevel = 0;
	}

	public void ResetGridObject() {
		gridObject.GenerateGridObject();
		ResetGrid ();
	}

	public void MovePlayer() {
		player.Move();
	}

	public void ReplayLevel() {
		ResetGrid();
		if(onNextLevel != null) {
			onNextLevel();
		}
	}

	public void NextLevel() {
		// The compound assignment bumps the field before SetCurrentLevel receives it, so the next
		// level is both saved and decoded.
		SetCurrentLevel(currentLevel+= 1);
		if(onNextLevel != null) {
			onNextLevel();
		}
	}

	public void ResetGridCurrentLevel() {
		SetGridObjectLevelCode(currentLevel);
	}

	public List<NodeObject> GetClosestNodeObjects(Vector2 position, int range, Type type) {
		return gridObject.GetClosestNodeObjects(position, range, type);
	}

	public void ToggleNode(Vector2 selectPosition) {
		gridObject.ToggleNode(selectPosition);
	}

	public void AddGridEntity(Vector3 startPos, Vector3 endPos, int toolType) {
		// The new entity exists only as an encoding until ResetGrid's GenerateGrid decodes it into
		// a scene object.
		gridObject.AddGridEntity(startPos, endPos, toolType);
		ResetGrid();
	}

	/// <summary>
	/// Returns a closeness percentage value of the player to the endpos, where 0 = player not moved, 100=player at endpos.
	/// </summary>
	public float FillPercentage() {
		// Progress is measured in Dijkstra distance. The start node's distance is the total, and
		// the player's distance is estimated from the node under the point one scale step ahead of
		// the player's position, adjusted by how far that point sits from the node's centre.
		float startInfinityDist = gridObject.GetStartNodeObject().dijkstraDist;
		Vector2 nextSlotInDirection = player.transform.position + player.transform.localScale;
		NodeObject collidingNodeObject = GetNodeObject(nextSlotInDirection);
		NodeObject prevDijkstraNode = collidingNodeObject.dijkstraPrev == null ? collidingNodeObject : collidingNodeObject.dijkstraPrev;

		// A node the search never reached gets the straight-line distance to the end, so the sum
		// below stays finite.
		if(float.IsPositiveInfinity(collidingNodeObject.dijkstraDist)) {
			collidingNodeObject.dijkstraDist = Vector2.Distance(nextSlotInDirection, gridObject.endPosition);
		}

		Vector2 dijkstraVector = prevDijkstraNode.GetIntPosition() - collidingNodeObject.GetIntPosition();
		Vector2 vectorToPlayer = nextSlotInDirection - (Vector2)collidingNodeObject.GetIntPosition();
		float distance = Vector2.Distance(nextSlotInDirection, collidingNodeObject.GetIntPosition());
		// The offset is subtracted when it points within 90 degrees of the path toward the node's
		// predecessor, and added otherwise or when the node is the end.
		float playerInfinityDist = 
			GetNodeObject(nextSlotInDirection).dijkstraDist + distance
			*((Vector2.Angle(dijkstraVector, vectorToPlayer) <= 90 && collidingNodeObject.nodeType != Consts.EndObject)?-1:1);
		// For example, a start distance of 20 and a player distance of 5 give (20 - 5) / 20 * 100
		// = 75.
		return (startInfinityDist - playerInfinityDist)/startInfinityDist * 100;
	}

	/// <summary>
	/// Returns the distance from the player to the endpos, 0 when the player is on it.
	/// </summary>
	public float DistanceToEnd() {
		Vector2 playerPosition = player.Pivot;
		Vector2 endPosition = gridObject.GetEndPosition();
		return Vector2.Distance(playerPosition, endPosition);
	}

	public bool CheckReviveCondition() {
		// For example, with distanceForRevive 40, a fill of 55 allows a revive and a fill of 40
		// does not.
		return FillPercentage() > distanceForRevive;
	}
}
