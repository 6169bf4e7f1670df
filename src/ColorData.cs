/*
 * Serializable palette of named colors that ColorManager can look up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class ColorData {
    public ColorItem[] items;
}
[System.Serializable]
public class ColorItem {
    public string name;
    public Color color;
}
