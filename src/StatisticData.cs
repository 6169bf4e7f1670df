/*
 * Holds named integer counters as an array searched in order by exact key, and creates a missing
 * key on first touch: IncrementStatistic starts it at 1, SetStatistic at the given amount and
 * GetStatistic at 0. Since a key is only added after a search fails, each key appears once. The
 * array grows by one, with a full copy, for every new key.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class StatisticData
{
    Statistic[] statistics;

    public StatisticData()
    {
        statistics = new Statistic[0];
    }

    public Statistic[] Statistics { get { return statistics; } }

    public void IncrementStatistic(string key)
    {
        Debug.Log("Incrementing " + key);
        foreach(Statistic statistic in statistics)
        {
            if(statistic.Key == key)
            {
                // Statistic is a class, so changing Amount through the loop variable updates the
                // stored entry.
                statistic.Amount += 1;
                return;
            }
        }
        AddNewStatistic(key);
    }

    public void SetStatistic(string key, int amount)
    {
        foreach(Statistic statistic in statistics)
        {
            if(statistic.Key == key)
            {
                statistic.Amount = amount;
                return;
            }
        }
        AddNewStatistic(key, amount);
    }

    public int GetStatistic(string key)
    {
        foreach(Statistic statistic in statistics)
        {
            if(statistic.Key == key)
            {
                return statistic.Amount;
            }
        }
        // A read of an unknown key adds it with 0, so it shows up afterwards in Statistics and in
        // the saved file.
        AddNewStatistic(key, 0);
        return 0;
    }

    /// <summary>
    /// Starts the new entry at 1 so the first increment counts: two IncrementStatistic calls on a
    /// new key give 1, then 2.
    /// </summary>
    void AddNewStatistic(string key)
    {
        if(statistics == null || statistics.Length == 0)
        {
            statistics = new Statistic[1];
            statistics[0] = new Statistic(key, 1);
        }
        else
        {
            Statistic[] tempStatistics = new Statistic[statistics.Length+1];
            int index = 0;
            foreach(Statistic statistic in statistics)
            {
                tempStatistics[index++] = statistic;
            }
            tempStatistics[index] = new Statistic(key, 1);
            statistics = tempStatistics;
        }
    }

    void AddNewStatistic(string key, int amount)
    {
        if(statistics == null || statistics.Length == 0)
        {
            statistics = new Statistic[1];
            statistics[0] = new Statistic(key, amount);
        }
        else
        {
            Statistic[] tempStatistics = new Statistic[statistics.Length+1];
            int index = 0;
            foreach(Statistic statistic in statistics)
            {
                tempStatistics[index++] = statistic;
            }
            tempStatistics[index] = new Statistic(key, amount);
            statistics = tempStatistics;
        }
    }
}

[System.Serializable]
public class Statistic
{
    string key;
    int amount;

    public Statistic(string _key)
    {
        key = _key;
        amount = 0;
    }

    public Statistic(string _key, int _amount)
    {
        key = _key;
        amount = _amount;
    }

    /// <summary>
    /// The key is fixed at construction; only Amount can change.
    /// </summary>
    public string Key { get { return key; } }
    public int Amount { get { return amount; } set { amount = value; } }

    public override string ToString()
    {
        return key + ": " + amount;
    }
}
