/*
 * Fills a scroll view with level buttons in blocks of fifty, each block preceded by a header that
 * shows its level range. For example, with a max level of 120 there are three headers: "1 - 50",
 * "51 - 100" and "101 - 120". The third block gets 20 buttons, then the counter reaches 120 and
 * both loops break. SetButtonsAppearance collects every button's refresh method during Init, so
 * invoking it refreshes the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public Transform levelButtonPrefab;
    public Transform currentLevelImage;
    public Transform maxUnlockedLevelImage;
    
    public Transform scrollViewContainer;
    public Transform levelsRangeHeaderPrefab;
    public Transform levelButtonsContainerPrefab;

    public System.Action SetButtonsAppearance;
    
    
    

    private void Start ()
    {
        int levelCounter = 0;
        // The float divisor keeps the fraction before rounding up: 120 / 50f is 2.4, which gives 3
        // blocks.
        int headersNumber = Mathf.CeilToInt(GridManager.GetInstance().GetMaxLevel() / (float) 50);
        for (int i = 0; i < headersNumber; i++)
        {
            Transform header = Instantiate(levelsRangeHeaderPrefab, Vector3.zero, Quaternion.identity, scrollViewContainer);
            // The last header ends at the max level instead of at the next multiple of fifty.
            header.GetComponent<Text>().text = (i*50 + 1) + " - " + (i+1 == headersNumber ? GridManager.GetInstance().GetMaxLevel() : (i + 1)*50);

            Transform buttonsContainer = Instantiate(levelButtonsContainerPrefab, Vector3.zero, Quaternion.identity, scrollViewContainer);
            buttonsContainer.SetParent(scrollViewContainer);
            
            for (int j = 0; j < 50; j++)
            {
                // Stops a partially filled final block once every level has a button.
                if (levelCounter == GridManager.GetInstance().GetMaxLevel())
                {
                    break;
                }

                Transform level = Instantiate(levelButtonPrefab, Vector3.zero, Quaternion.identity, buttonsContainer);
                level.gameObject.GetComponent<NormalLevelButton>().Init(levelCounter, this);
                level.gameObject.GetComponent<NormalLevelButton>().SetButtonAppearance();
                levelCounter++;
            }

            // Also leaves the outer loop, so no empty header or container is created past the last
            // level.
            if (levelCounter == GridManager.GetInstance().GetMaxLevel())
            {
                break;
            }
        }
        
        
    }
}
