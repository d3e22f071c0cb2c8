/*
 * The UI text table that Localizer searches: one row per text id with its text in each language.
 */
using UnityEngine;

public class SFTextLocalized : ScriptableObject
{
    public SFTextLocalizedData[] dataArray;
}
