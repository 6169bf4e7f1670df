/*
 * Serializable data for achievements: an ID plus Conditions, each comparing a named statistic with
 * an integer quantity through a Function.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

[Serializable]
public class Achievement
{
    [HideInInspector]
    public string name; //FOR EDITOR PURPOSES

    public string achievementID;
    public List<Condition> conditions;
}

[Serializable]
public class Condition
{
    public string statistic;
    public Function function;
    public int quantity;
}
