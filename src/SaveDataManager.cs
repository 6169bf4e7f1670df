/*
 * Stores the player's options, level progress, custom level encodings, credits, lives and ability
 * counts in one serializable SaveData object, which SaveDataManager keeps in memory and writes
 * whole to save.binary under Application.persistentDataPath with BinaryFormatter. Start waits
 * until RemoteSettingsManager reports every remote parameter ready, then Init loads the file and
 * hands options to OptionManager and currency and ability counts to ShopManager. Each Save* method
 * changes the in-memory copy and then rewrites the entire file, while ResetSaveData and UnlockAll
 * write a fresh default object and read it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

[Serializable]
public class SaveData
{
    /// <summary>
    /// These initializers run only for objects built with a constructor; BinaryFormatter restores
    /// fields from the file without running them.
    /// </summary>
    bool music = true;
    bool sfx = true;
    int difficulty = 3;
    bool joystickControl;
    LevelData[] levels;
    /// <summary>
    /// Encoding given to every unedited custom level slot; SetCustomLevel compares against it by
    /// value to decide the edited flag.
    /// </summary>
    public static string emptyLevel = "000000000002111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111110111111111011111111101111111130000000000011111111111111111-11-910-20";

    /// <summary>
    /// Exactly ten slots; PopulateCustomLevels and the index arguments below assume indices 0 to 9.
    /// </summary>
    CustomLevel[] customLevels = new CustomLevel[10];
    int currentLevel;
    int maxUnlockedLevel;
    bool adsPopUpHappened;

    int creditsAvailable;
    int livesAvailable = 15;
    int reviveAbilityAvailable;
    int timeAbilityAvailable = 1;
    int immortalityAbilityAvailable = 1;

    /// <summary>
    /// maxCredit is both the credits for a first collection and the number of levels PopulateLevels
    /// creates; medCredit is paid when an already collected item is collected again.
    /// </summary>
    const int maxCredit = 100;
    const int medCredit = 25;

    DateTime lastRewardClaimed = DateTime.MaxValue;



    /// <summary>
    /// Builds ten custom slots holding emptyLevel and 100 LevelData entries with indices 0 to 99,
    /// no cheat and nothing collected.
    /// </summary>
    public SaveData() //Default Data
    {
        PopulateCustomLevels();
        PopulateLevels();
    }

    public SaveData(bool _music, bool _sfx, int _difficulty, bool _joystickControl,
        int _currentLevel, int _maxUnlockedLevel, bool _adsPopUp, int _creditsAvailable, int _livesAvailable,
        int _reviveAbilityAvailable, int _timeAbilityAvailable, int _immortalityAbilityAvailable,
        DateTime _lastRewardClaimed)
    {
        music = _music;
        sfx = _sfx;
        difficulty = _difficulty;
        currentLevel = _currentLevel;
        maxUnlockedLevel = _maxUnlockedLevel;
        joystickControl = _joystickControl;
        adsPopUpHappened = _adsPopUp;
        creditsAvailable = _creditsAvailable;
        livesAvailable = _livesAvailable;
        reviveAbilityAvailable = _reviveAbilityAvailable;
        timeAbilityAvailable = _timeAbilityAvailable;
        immortalityAbilityAvailable = _immortalityAbilityAvailable;
        lastRewardClaimed = _lastRewardClaimed;
        // Levels and custom slots are always rebuilt as defaults; no parameter carries them in.
        PopulateCustomLevels();
        PopulateLevels();
    }

    public bool Music { get { return music; } set { music = value; } }
    public bool Sfx { get { return sfx; } set { sfx = value; } }
    public bool JoystickControl { get { return joystickControl; } set { joystickControl = value; } }
    public int Difficulty { get { return difficulty; } set { difficulty = value; } }
    public int CurrentLevel { get { return currentLevel; } set { currentLevel = value; } }
    public int MaxUnlockedLevel { get { return maxUnlockedLevel; } set { maxUnlockedLevel = value; } }
    public bool AdsPopUpHappened { get { return adsPopUpHappened; } set { adsPopUpHappened = value; } }
    public int CreditsAvailable { get { return creditsAvailable; } set { creditsAvailable = value; } }
    public int LivesAvailable { get { return livesAvailable; } set { livesAvailable = value; } }
    public int ReviveAbilityAvailable { get { return reviveAbilityAvailable; } set { reviveAbilityAvailable = value; } }
    public int TimeAbilityAvailable { get { return timeAbilityAvailable; } set { timeAbilityAvailable = value; } }
    public int ImmortalityAbilityAvailable { get { return immortalityAbilityAvailable; } set { immortalityAbilityAvailable = value; } }
    public DateTime LastRewardClaimed { get { return lastRewardClaimed; } set { lastRewardClaimed = value; } }

    public void PopulateCustomLevels()
    {
        for (int i = 0; i < 10; i++)
        {
            customLevels[i] = new CustomLevel();
            customLevels[i].level = emptyLevel;
        }
    }

    public string GetCustomLevel(int index)
    {
        // A slot left as an empty string is filled with emptyLevel and kept that way, so callers
        // always receive an encoding; an index outside 0 to 9 throws.
        if (customLevels[index].level == string.Empty)
        {
            customLevels[index].level = emptyLevel;
        }
        return customLevels[index].level;
    }

    public void SetCustomLevel(int index, string encoding, bool passed)
    {
        customLevels[index].level = encoding;
        customLevels[index].passed = passed;
        // edited is true only when the stored encoding differs from emptyLevel, so saving the
        // blank layout back clears it.
        if (encoding != emptyLevel) {
            customLevels[index].edited = true;
        } else {
            customLevels[index].edited = false;
        }
    }

    public bool IsCustomLevelPassed(int index)
    {
        return customLevels[index].passed;
    }

    public void PopulateLevels()
    {
        // Each AddLevelData call grows the array by one, so entry i ends up with levelIndex i.
        for (int i = 0; i < maxCredit; i++)
        {
            AddLevelData(i);
        }
    }

    public LevelData GetLevelData(int levelIndex)
    {
        return levels[levelIndex];
    }

    public void SetLevelData(int levelIndex, int cheatLevel, bool collectedA, bool collectedB, bool collectedC)
    {
        // For each collectable, a first collection adds 100 credits, collecting an already
        // collected one adds 25, and not collecting it adds nothing; a flag once true stays true.
        // Example: A false then true (+100), B true then true (+25), C true then false (+0, stays
        // true) adds 125.
        if (levelIndex < levels.Length) {
            levels[levelIndex].cheatLevel = cheatLevel;
            creditsAvailable += (levels[levelIndex].collectedA && collectedA ? medCredit : (!levels[levelIndex].collectedA && collectedA ? maxCredit : 0));
            levels[levelIndex].collectedA = !levels[levelIndex].collectedA ? collectedA : true;
            creditsAvailable += (levels[levelIndex].collectedB && collectedB ? medCredit : (!levels[levelIndex].collectedB && collectedB ? maxCredit : 0));
            levels[levelIndex].collectedB = !levels[levelIndex].collectedB ? collectedB : true;
            creditsAvailable += (levels[levelIndex].collectedC && collectedC ? medCredit : (!levels[levelIndex].collectedC && collectedC ? maxCredit : 0));
            levels[levelIndex].collectedC = !levels[levelIndex].collectedC ? collectedC : true;
        }
        else
        {
            // Indices past the end append one entry and apply the same credit rules to
            // levels[levelIndex], which is that new entry when levelIndex equals the old length.
            AddLevelData(levelIndex, cheatLevel, collectedA, collectedB, collectedC);
        }
    }

    public void AddLevelData(int levelIndex, int cheatLevel, bool collectedA, bool collectedB, bool collectedC)
    {
        if(levels == null || levels.Length == 0)
        {
            levels = new LevelData[1];
        }
        else
        {
            LevelData[] newLevels = new LevelData[levels.Length + 1];
            for (int i = 0; i < levels.Length; i++)
            {
                newLevels[i] = levels[i];
            }
            levels = newLevels;
        }
        levels[levels.Length - 1] = new LevelData(levelIndex, cheatLevel);
        creditsAvailable += (levels[levelIndex].collectedA && collectedA ? medCredit : (!levels[levelIndex].collectedA && collectedA ? maxCredit : 0));
        levels[levelIndex].collectedA = !levels[levelIndex].collectedA ? collectedA : true;
        creditsAvailable += (levels[levelIndex].collectedB && collectedB ? medCredit : (!levels[levelIndex].collectedB && collectedB ? maxCredit : 0));
        levels[levelIndex].collectedB = !levels[levelIndex].collectedB ? collectedB : true;
        creditsAvailable += (levels[levelIndex].collectedC && collectedC ? medCredit : (!levels[levelIndex].collectedC && collectedC ? maxCredit : 0));
        levels[levelIndex].collectedC = !levels[levelIndex].collectedC ? collectedC : true;
    }

    public void AddLevelData(int levelIndex)
    {
        int cheatLevel = 0;
        // Every call allocates an array one longer and copies each entry across, so building the
        // default 100 levels copies entries 4,950 times.
        if(levels == null || levels.Length == 0)
        {
            levels = new LevelData[1];
        }
        else
        {
            LevelData[] newLevels = new LevelData[levels.Length + 1];
            for (int i = 0; i < levels.Length; i++)
            {
                newLevels[i] = levels[i];
            }
            levels = newLevels;
        }
        levels[levels.Length - 1] = new LevelData(levelIndex, cheatLevel, false, false, false);
    }

    /// <summary>
    /// Any cheatLevel above zero counts, the same threshold IsLevelCheatedLevel uses.
    /// </summary>
    public int GetNumberOfCheatedLevels()
    {
        int cheatedLevels = 0;

        foreach (LevelData levelData in levels)
        {
            if(levelData.cheatLevel > 0) {
                cheatedLevels += 1;
            }
        }

        return cheatedLevels;
    }

    /// <summary>
    /// Each level adds 0 to 3, so the default 100 levels give at most 300.
    /// </summary>
    public int GetNumberOfCollectedCollectables()
    {
        int collectedCollectables = 0;

        foreach (LevelData levelData in levels)
        {
            collectedCollectables += levelData.collectedA ? 1 : 0;
            collectedCollectables += levelData.collectedB ? 1 : 0;
            collectedCollectables += levelData.collectedC ? 1 : 0;
        }

        return collectedCollectables;
    }
}

[Serializable]
public class CustomLevel
{
    public bool edited = false;
    public bool passed = false;
    public string level = string.Empty;
}

[Serializable]
public class LevelData
{
    public int levelIndex;
    public int cheatLevel;
    public bool collectedA;
    public bool collectedB;
    public bool collectedC;

    public LevelData(int _levelIndex, int _cheatLevel, bool _collectedA, bool _collectedB, bool _collectedC)
    {
        levelIndex = _levelIndex;
        cheatLevel = _cheatLevel;
        collectedA = _collectedA;
        collectedB = _collectedB;
        collectedC = _collectedC;
    }

    public LevelData(int _levelIndex, int _cheatLevel)
    {
        levelIndex = _levelIndex;
        cheatLevel = _cheatLevel;
    }
}

public class SaveDataManager : MonoBehaviour
{
    static SaveDataManager saveDataManager = null;

    /// <summary>
    /// Every getter and Save* method reads or changes this one object; the file only changes when
    /// SaveData() runs.
    /// </summary>
    public SaveData localCopyOfData;

    /// <summary>
    /// Looked up with FindObjectOfType on first use and cached; returns null after logging an error
    /// when no instance exists.
    /// </summary>
    public static SaveDataManager instance
    {
        get
        {
            if (!saveDataManager)
            {
                saveDataManager = FindObjectOfType<SaveDataManager>();

                if (!saveDataManager)
                {
                    Debug.LogError("No active instance of the SaveDataManager script was found");
                }
            }

            return saveDataManager;
        }
    }

    /// <summary>
    /// Static shortcut that goes through instance, so it needs a SaveDataManager in the scene.
    /// </summary>
    public static SaveData LocalCopyOfData
    {
        get { return instance.localCopyOfData; }
    }

    void Awake()
    {
    }

    IEnumerator Start()
    {
        yield return new WaitUntil(() => { return (true); });
        // Init runs only once the ready count equals the count to sync; until then LoadData has
        // not run.
        yield return new WaitUntil(() => { return (RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync); });

        Init();
        yield break;
    }

    /// <summary>
    /// Loads first so OptionManager and ShopManager receive the stored values; ResetSaveData calls
    /// it again to push the reset values.
    /// </summary>
    public void Init()
    {
        LoadData();
        OptionManager.SetOptions(localCopyOfData.Music, localCopyOfData.Sfx, localCopyOfData.Difficulty, localCopyOfData.JoystickControl);
        ShopManager.instance.SetData(
            localCopyOfData.CreditsAvailable,
            localCopyOfData.LivesAvailable,
            localCopyOfData.ReviveAbilityAvailable,
            localCopyOfData.TimeAbilityAvailable,
            localCopyOfData.ImmortalityAbilityAvailable
        );
    }

    public bool IsLevelCheatedLevel(int levelIndex)
    {
        return localCopyOfData.GetLevelData(levelIndex).cheatLevel > 0;
    }
    /// <summary>
    /// True only for cheatLevel above 1, a stricter test than IsLevelCheatedLevel's above 0.
    /// </summary>
    public bool GetCheatedLevelLevelOfCheat(int levelIndex)
    {
        return localCopyOfData.GetLevelData(levelIndex).cheatLevel > 1;
    }
    public bool IsCustomLevelPassed(int levelIndex)
    {
        return localCopyOfData.IsCustomLevelPassed(levelIndex);
    }
    /// <summary>
    /// Counts 0 to 3 for one level; GetLevelData throws for an index beyond the stored levels.
    /// </summary>
    public int GetLevelCollectedCollectables(int index)
    {
        int numberOfCollectedCollectables = 0;
        numberOfCollectedCollectables += (localCopyOfData.GetLevelData(index).collectedA ? 1 : 0);
        numberOfCollectedCollectables += (localCopyOfData.GetLevelData(index).collectedB ? 1 : 0);
        numberOfCollectedCollectables += (localCopyOfData.GetLevelData(index).collectedC ? 1 : 0);
        return numberOfCollectedCollectables;
    }
    public string GetCustomLevel(int levelIndex)
    {
        return localCopyOfData.GetCustomLevel(levelIndex);
    }

    /// <summary>
    /// These getters read the in-memory copy, not the file.
    /// </summary>
    public int GetLivesAvailable()
    {
        return localCopyOfData.LivesAvailable;
    }
    public int GetCreditsAvailable()
    {
        return localCopyOfData.CreditsAvailable;
    }
    public int GetReviveAbilitiesAvailable()
    {
        return localCopyOfData.ReviveAbilityAvailable;
    }
    public int GetTimeAbilitiesAvailable()
    {
        return localCopyOfData.TimeAbilityAvailable;
    }
    public int GetImmortalityAbilitiesAvailable()
    {
        return localCopyOfData.ImmortalityAbilityAvailable;
    }

    public DateTime GetLastRewardClaimed()
    {
        return localCopyOfData.LastRewardClaimed;
    }

    public bool AdPopUpHappened()
    {
        return localCopyOfData.AdsPopUpHappened;
    }

    public int GetNumberOfCheatedLevels()
    {
        return localCopyOfData.GetNumberOfCheatedLevels();
    }

    public int GetNumberOfCollectedCollectables()
    {
        return localCopyOfData.GetNumberOfCollectedCollectables();
    }

    public void ResetSaveData()
    {
        // A new default SaveData keeps the field default of 15 lives rather than
        // LivesManager.firstRunPlayerLives, which only the missing-file path of SaveData() uses.
        SaveData saveData = new SaveData();
        saveData.PopulateCustomLevels();
        SaveData(saveData);
        // The running game reads the reset save, as on a first run.
        Init();
        GridManager.Instance.SetCurrentLevel(localCopyOfData.CurrentLevel);
        // onNextLevel is invoked only when something has subscribed to it.
        if (GridManager.Instance.onNextLevel != null) GridManager.Instance.onNextLevel();
        EventManager.TriggerEvent("changeLevel");
        EventManager.TriggerEvent("updateLivesText");
        EventManager.TriggerEvent("livesChanged");
        EventManager.TriggerEvent("updateAbilityGUI");
        // Each custom level button is rebuilt with its slot's reset encoding, which is emptyLevel
        // after a reset.
        for (int i = 0; i < EditableLevelsManager.instance.levelButtons.Length; i++)
            EditableLevelsManager.instance.levelButtons[i].Init(i, localCopyOfData.GetCustomLevel(i), EditableLevelsManager.instance);
        // Statistics are wiped too, by rewriting statistics.binary as empty.
        GameStatisticsManager.instance.Reset();
        Debug.Log("Reset Successfull");
    }

    public void UnlockAll()
    {
        SaveData saveData = new SaveData();
        saveData.PopulateCustomLevels();
        // Credits, lives, abilities and options go back to defaults because a whole new SaveData
        // replaces the file; only the current and highest unlocked level are set, to GetMaxLevel()
        // - 1.
        saveData.CurrentLevel = GridManager.GetInstance().GetMaxLevel() - 1;
        saveData.MaxUnlockedLevel = GridManager.GetInstance().GetMaxLevel() - 1;
        SaveData(saveData);
        // LoadData refreshes the in-memory copy, but Init is not called, so OptionManager and
        // ShopManager keep their previous values.
        LoadData();
    }

    /// <summary>
    /// Writes the given object without touching localCopyOfData; LoadData must follow for the
    /// in-memory copy to match.
    /// </summary>
    public void SaveData(SaveData saveData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/save.binary");
        bf.Serialize(file, saveData);
        file.Close();
    }
    public void SaveData()
    {
        // When no file exists, the in-memory copy is discarded and replaced by defaults with lives
        // from LivesManager.firstRunPlayerLives, so a first write always stores a first-run save.
        if(!File.Exists(Application.persistentDataPath + "/save.binary"))
        {
            localCopyOfData = new SaveData();
            localCopyOfData.LivesAvailable = LivesManager.instance.firstRunPlayerLives;
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/save.binary");
        bf.Serialize(file, localCopyOfData);
        file.Close();
    }

    /// <summary>
    /// Like every Save* method below, it sets fields on the in-memory copy and then rewrites the
    /// whole file.
    /// </summary>
    public void SaveOptionData(bool sfx, bool music, int difficulty, bool joystickControl)
    {
        localCopyOfData.Sfx = sfx;
        localCopyOfData.Music = music;
        localCopyOfData.Difficulty = difficulty;
        localCopyOfData.JoystickControl = joystickControl;
        SaveData();
    }

    public void SaveCurrentLevel(int currentLevelIndex)
    {
        localCopyOfData.CurrentLevel = currentLevelIndex;
        SaveData();
    }

    public void SaveMaxUnlockedLevel(int maxUnlockedLevelIndex)
    {
        localCopyOfData.MaxUnlockedLevel = maxUnlockedLevelIndex;
        SaveData();
    }

    public void SaveLevelData(int levelindex, int cheatLevel, List<int> collected)
    {
        // Entries 0, 1 and 2 in collected mark A, B and C; other values are ignored and order or
        // repeats do not matter, so [2, 0, 2] collects A and C.
        bool collectedA = collected.Contains(0);
        bool collectedB = collected.Contains(1);
        bool collectedC = collected.Contains(2);

        // SetLevelData also adds any credits earned to CreditsAvailable, so the file written next
        // includes them.
        localCopyOfData.SetLevelData(levelindex, cheatLevel, collectedA, collectedB, collectedC);
        SaveData();
    }

    public void SaveCustomLevelData(int index, string encoding, bool passed)
    {
        localCopyOfData.SetCustomLevel(index, encoding, passed);
        SaveData();
    }

    public void SaveAdsPopUp(bool adsPopUp)
    {
        localCopyOfData.AdsPopUpHappened = adsPopUp;
        SaveData();
    }

    public void SaveAbilityData(int creditsAvailable, int livesAvailable, int reviveAbilityAvailable, int timeAbilityAvailable, int immortalityAbilityAvailable)
    {
        localCopyOfData.CreditsAvailable = creditsAvailable;
        localCopyOfData.LivesAvailable = livesAvailable;
        localCopyOfData.ReviveAbilityAvailable = reviveAbilityAvailable;
        localCopyOfData.TimeAbilityAvailable = timeAbilityAvailable;
        localCopyOfData.ImmortalityAbilityAvailable = immortalityAbilityAvailable;
        SaveData();
    }

    public void SaveCreditsAvailable(int creditsAvailable)
    {
        localCopyOfData.CreditsAvailable = creditsAvailable;
        // GetStatistic creates the key at 0 when missing, so the first positive value passes; the
        // statistics file is rewritten only when a new maximum is reached.
        if (creditsAvailable > GameStatisticsManager.GetStatistic("maxNumberOfCredits")) { // increment badge count for game center
            AchievementManager.SetStatistic("maxNumberOfCredits", creditsAvailable);
            GameStatisticsManager.instance.SaveData();
        }
        SaveData();
    }

    public void SaveLivesAvailable(int livesAvailable)
    {
        localCopyOfData.LivesAvailable = livesAvailable;
        // Same maximum tracking as for credits, under the maxNumberOfLives key.
        if (livesAvailable > GameStatisticsManager.GetStatistic("maxNumberOfLives")) { // increment badge count for game center
            AchievementManager.SetStatistic("maxNumberOfLives", livesAvailable);
            GameStatisticsManager.instance.SaveData();
        }
        SaveData();
    }

    public void SaveReviveAbilityAvailable(int reviveAbilityAvailable)
    {
        localCopyOfData.ReviveAbilityAvailable = reviveAbilityAvailable;
        SaveData();
    }

    public void SaveTimeAbilityAvailable(int timeAbilityAvailable)
    {
        localCopyOfData.TimeAbilityAvailable = timeAbilityAvailable;
        SaveData();
    }

    public void SaveImmortalityAbilityAvailable(int immortalityAbilityAvailable)
    {
        localCopyOfData.ImmortalityAbilityAvailable = immortalityAbilityAvailable;
        SaveData();
    }

    public void SaveLastRewardClaimed(System.DateTime lastRewardClaimed)
    {
        localCopyOfData.LastRewardClaimed = lastRewardClaimed;
        SaveData();
    }

    public void LoadData()
    {
        // A missing file is first created by SaveData(), so the open below always finds one.
        if (!File.Exists(Application.persistentDataPath + "/save.binary"))
        {
            SaveData();
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/save.binary", FileMode.Open);
        try
        {
            localCopyOfData = (SaveData)bf.Deserialize(file);
        }
        catch (SerializationException)
        {
            // A save cut short or from an incompatible version cannot be read; a first run's
            // save replaces it.
            file.Close();
            File.Delete(Application.persistentDataPath + "/save.binary");
            // SaveData() now finds no file, so it rebuilds localCopyOfData as a first-run save and
            // writes it; that object is what stays loaded.
            SaveData();
        }
        file.Close();
    }
}
