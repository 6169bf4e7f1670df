using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton mapping each statistic to the achievements whose conditions read it, and
/// reporting their progress when it changes.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public Achievement[] achievements;
    private static AchievementManager instance;
    private Dictionary<string, List<Achievement>> achievementDictionary;
    private HashSet<string> unlockedAchievements = new HashSet<string>();

    public static AchievementManager Instance
    {
        get { return instance; }
    }

    protected virtual void Awake()
    {
        // The first instance wins; later duplicates destroy their game object.
        if (instance == null)
        { //check is there is an instance created already
            instance = this;  //if not then assigning the new instance
        }
        else if (instance != this)  //if singleton instance already exists then destroy the new instance
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);

        //assign the achievement to each statistic it is related to
        achievementDictionary = new Dictionary<string, List<Achievement>>();
        // An achievement with two conditions on the same statistic is added twice to that
        // statistic's list and updated twice.
        foreach (var achievement in achievements)
        {
            foreach (var condition in achievement.conditions)
            {
                if (achievementDictionary.ContainsKey(condition.statistic))
                {
                    if (achievementDictionary[condition.statistic] == null)
                    {
                        achievementDictionary[condition.statistic] = new List<Achievement>();
                        achievementDictionary[condition.statistic].Add(achievement);
                    }
                    else
                    {
                        achievementDictionary[condition.statistic].Add(achievement);
                    }
                }
                else
                {
                    achievementDictionary.Add(condition.statistic, new List<Achievement>());
                    achievementDictionary[condition.statistic].Add(achievement);
                }
            }
        }
    }

    void Start()
    {
        Debug.Log("The achievement dictionary contains:" + achievementDictionary.Count + " keys");
    }

    //Auto-Edit The Achievemt's name accordingly to its requirement
    void OnValidate()
    {
        foreach (var achievement in achievements)
        {
            achievement.name = achievement.achievementID + ": ";

            foreach (var condition in achievement.conditions)
            {
                string operatorString = String.Empty;

                switch (condition.function)
                {
                    case Function.EQUAL: operatorString = " = "; break;
                    case Function.GREATER: operatorString = " > "; break;
                    case Function.GREATEREQUAL: operatorString = " >= "; break;
                    case Function.LESS: operatorString = " < "; break;
                    case Function.LESSEQUAL: operatorString = " <= "; break;
                    default:
                        break;
                }
                achievement.name += condition.statistic + operatorString + condition.quantity.ToString("n0") + " - ";
            }

            // Drops the trailing " - " separator, or with no conditions the ": " after the ID.
            achievement.name = achievement.name.Remove(achievement.name.Length - (achievement.conditions.Count > 0 ? 3 : 2));
        }
    }

    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void ReportProgress(string achievementID, float progress)
    {
        if (!SocialManager.Instance.AutenticationSuccess)
        {
            return;
        }

        Debug.Log("Reporting progress " + progress + " for achievement " + achievementID);

        // Social.ReportProgress takes a percentage, so values are clamped to 0..100.
        progress = Mathf.Clamp(progress, 0.0f, 100.0f);

        Social.ReportProgress(achievementID, progress, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Reported achievement successfully");
            }
            else
            {
                Debug.Log("Failed to report achievement");
            }
        });
    }

    //Methodto be called everytime a statistic has to be incremented
    public static void IncrementStatistic(string key)
    {
        // Statistics are frozen while editing levels, so editor play never advances achievements.
        if (GameManager.CurrentStateID == StateID.EditLevelStateID)
        {
            return;
        }

        GameStatisticsManager.IncrementStatistics(key);

        // Relies on Awake having set the instance; calling this before that fails.
        instance.UpdateProgress(key); //after every increment of a statistic, we check its related achievment's progress
    }

    //Methodto be called everytime a statistic has to be set
    public static void SetStatistic(string key, int amount)
    {
        if (GameManager.CurrentStateID == StateID.EditLevelStateID)
        {
            return;
        }

        GameStatisticsManager.SetStatistic(key, amount);
        instance.UpdateProgress(key); //after every change of a statistic, we check its related achievment's progress
    }

    private void UpdateProgress(string key)
    {
        if (achievementDictionary.ContainsKey(key))
        {
            foreach (var achievement in achievementDictionary[key])
            {
                // LoadAchievements reports through a callback, so this result is true once a load has
                // answered, in this call or an earlier one.
                if (!IsAchievementUnlocked(achievement.achievementID))
                {
                    if (CheckCondition(achievement))
                    {
                        ReportProgress(achievement.achievementID, 100f); //in this case, it is immediately safe to report 100% progress and unlock the achievement
                    }
                    else
                    {
                        ReportProgress(achievement.achievementID, CheckProgress(achievement)); //it is necessary to check for progress in case it is not already unlocked
                    }
                }
            }
        }
    }

    private bool IsAchievementUnlocked(string achievementID) //Check if the current achievement is already unlocked
    {
        if (!SocialManager.Instance.AutenticationSuccess)
        {
            return false;
        }

        Social.LoadAchievements(achievements =>
        {
            if (achievements.Length > 0)
            {
                Debug.Log("Got " + achievements.Length + " achievement instances");

                foreach (var achievement in achievements)
                {
                    if (achievement.completed)
                    {
                        unlockedAchievements.Add(achievement.id);
                    }
                }
            }
            else
            {
                Debug.Log("No achievements returned");
            }
        });

        return unlockedAchievements.Contains(achievementID);
    }

    private bool CheckCondition(Achievement achievement)
    {
        // All conditions are combined with AND; an achievement with no conditions counts as met.
        bool allConditionsMet = true; //checks if the conditions are all fulfilled

        foreach (var condition in achievement.conditions)
        {
            switch (condition.function)
            {
                case Function.EQUAL: allConditionsMet &= (GameStatisticsManager.GetStatistic(condition.statistic) == condition.quantity); break;
                case Function.GREATER: allConditionsMet &= (GameStatisticsManager.GetStatistic(condition.statistic) > condition.quantity); break;
                case Function.GREATEREQUAL: allConditionsMet &= (GameStatisticsManager.GetStatistic(condition.statistic) >= condition.quantity); break;
                case Function.LESS: allConditionsMet &= (GameStatisticsManager.GetStatistic(condition.statistic) < condition.quantity); break;
                case Function.LESSEQUAL: allConditionsMet &= (GameStatisticsManager.GetStatistic(condition.statistic) <= condition.quantity); break;
                default:
                    break;
            }
        }

        return allConditionsMet;
    }

    private int CheckProgress(Achievement achievement)
    {
        // Each condition contributes an equal share. Example with two conditions: statistic 30 of
        // 60 adds 50 / 2 = 25. Integer division truncates, and a statistic above its target counts
        // as 100. Only called while the conditions are unmet, so the result stays below 100.
        int progress = 0; //checks the % of the condition completion

        foreach (var condition in achievement.conditions)
        {
            if (condition.quantity == 0) //making sure that we don't end up in division by zero
            {
                progress += 0;
                continue;
            }

            switch (condition.function)
            {
                case Function.EQUAL: progress += Mathf.Clamp(GameStatisticsManager.GetStatistic(condition.statistic) * 100 / condition.quantity, 0, 100) / achievement.conditions.Count; break;
                case Function.GREATER: progress += Mathf.Clamp(GameStatisticsManager.GetStatistic(condition.statistic) * 100 / condition.quantity, 0, 100) / achievement.conditions.Count; break;
                case Function.GREATEREQUAL: progress += Mathf.Clamp(GameStatisticsManager.GetStatistic(condition.statistic) * 100 / condition.quantity, 0, 100) / achievement.conditions.Count; break;
                // Less-than conditions have no measurable progress, so they add nothing.
                case Function.LESS: progress += 0; break;
                case Function.LESSEQUAL: progress += 0; break;
                default:
                    break;
            }
        }

        return Mathf.Clamp(progress, 0, 99);
    }
}
