/*
 * The hints table that Localizer searches and the matchmaking screen picks a random hint from: one
 * row per hint id with its text in each language.
 */
using UnityEngine;

public class SFHintsInfo : ScriptableObject
{
    public SFHintsInfoData[] dataArray;
}
