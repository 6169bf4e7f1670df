/*
 * Shows how many of a level's three collectables the saved data marks as collected, by tinting
 * three child images.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableLevelGUI : MonoBehaviour {
    int levelNumber;
    UnityEngine.UI.Image[] childs;

    /// <summary>
    /// Must run before the update methods, because it sets the level number and caches the first
    /// three child images. It also subscribes to the grid's next-level event so the count refreshes
    /// then.
    /// </summary>
    public void Init(int _levelNumber) {
        levelNumber = _levelNumber;
        childs = new UnityEngine.UI.Image[] { transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), transform.GetChild(1).GetComponent<UnityEngine.UI.Image>(),
            transform.GetChild(2).GetComponent<UnityEngine.UI.Image>()};

        GridManager.GetInstance().onNextLevel += UpdateNumberOfCollectableColected;

        foreach(UnityEngine.UI.Image c in childs) {
            c.color = ColorManager.Instance.GetColor("locked");
        }

        UpdateNumberOfCollectableColected();
    }

    public void UpdateNumberOfCollectableColected() {
        int number = 0;
        number += SaveDataManager.LocalCopyOfData.GetLevelData(levelNumber).collectedA ? 1 : 0;
        number += SaveDataManager.LocalCopyOfData.GetLevelData(levelNumber).collectedB ? 1 : 0;
        number += SaveDataManager.LocalCopyOfData.GetLevelData(levelNumber).collectedC ? 1 : 0;
        // Example: with A and C collected the count is 2, so children 0 and 1 turn lock3 and child
        // 2 keeps the locked color set in Init.
        SetNumberOfCollectableColected(number);
    }

    public void SetNumberOfCollectableColected(int quantity) {
        for(int i = 0;i < quantity;i++) {
            childs[i].color = ColorManager.Instance.GetColor("lock3");
        }
    }
}
