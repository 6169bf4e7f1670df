/*
 * Keeps one StatisticData in memory for the scene's GameStatisticsManager, loading it from
 * statistics.binary under Application.persistentDataPath on Awake and serving static read, set and
 * increment calls through the lazily found instance. Changes stay in memory until SaveData()
 * rewrites the whole file with BinaryFormatter. LoadData writes an empty file first when none
 * exists and replaces a file that cannot be deserialized, and pressing P, or calling Reset,
 * overwrites the file with empty statistics and reloads it.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameStatisticsManager : MonoBehaviour
{
    static GameStatisticsManager gameStatisticsManager = null;

    StatisticData localCopyOfData;

    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the result; when no
    /// instance exists it logs an error and returns null, so the static helpers below need one in
    /// the scene.
    /// </summary>
    public static GameStatisticsManager instance
    {
        get
        {
            if (!gameStatisticsManager)
            {
                gameStatisticsManager = FindObjectOfType<GameStatisticsManager>();

                if (!gameStatisticsManager)
                {
                    Debug.LogError("No active instance of the GameStatisticsManager script was foud");
                }
            }

            return gameStatisticsManager;
        }
    }

    void Awake()
    {
        LoadData();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.P))
        {
            Reset();
        }
    }

    public void Reset()
    {
        // The blank file is written before loading so the in-memory copy and the file agree
        // afterwards.
        SaveData(new StatisticData());
        LoadData();
        Debug.Log("Reset Sucsessfull");
    }


    public void SaveData(StatisticData statisticData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/statistics.binary");
        bf.Serialize(file, statisticData);
        file.Close();
    }
    /// <summary>
    /// When the file is missing, the in-memory statistics are replaced with an empty set before
    /// writing, so a first save starts from nothing.
    /// </summary>
    public void SaveData()
    {
        if(!File.Exists(Application.persistentDataPath + "/statistics.binary"))
        {
            localCopyOfData = new StatisticData();
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/statistics.binary");
        bf.Serialize(file, localCopyOfData);
        file.Close();
    }

    public void LoadData()
    {
        if(!File.Exists(Application.persistentDataPath + "/statistics.binary"))
        {
            SaveData();
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/statistics.binary", FileMode.Open);
        try
        {
            localCopyOfData = (StatisticData)bf.Deserialize(file);
        }
        catch (SerializationException)
        {
            // A file cut short or from an incompatible version cannot be read; new statistics
            // replace it.
            file.Close();
            File.Delete(Application.persistentDataPath + "/statistics.binary");
            SaveData();
        }
        file.Close();
    }

    public static void IncrementStatistics(string key)
    {
        instance.localCopyOfData.IncrementStatistic(key);
    }

    public static void SetStatistic(string key, int value)
    {
        instance.localCopyOfData.SetStatistic(key, value);
    }

    public static int GetStatistic(string key)
    {
        return instance.localCopyOfData.GetStatistic(key);
    }

    public static Statistic[] GetStatistics()
    {
        // Returns the stored array itself, so changing an entry's Amount through it changes the
        // live statistics.
        return instance.localCopyOfData.Statistics;
    }
}
