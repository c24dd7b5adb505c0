/*
 * Serializable data holder for an array of level names.
 */
using UnityEngine;

/// <summary>
/// Allows Unity to serialize this plain class when used as a field.
/// </summary>
[System.Serializable]
public class LevelTable
{
    public string[] levelNames;
}
