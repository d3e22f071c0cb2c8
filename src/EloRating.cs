/*
 * Trophy change after a match by the Elo formula: the expected result follows from the trophy
 * difference, and the player moves by K times the gap between the real and the expected result.
 */
using UnityEngine;

public static class EloRating
{
    const float K = 30f;

    public static int UpdateScores(int aScore, int aOpponentScore, bool aWon)
    {
        float expected = 1f / (1f + Mathf.Pow(10f, (aOpponentScore - aScore) / 400f));
        return Mathf.Max(0, aScore + Mathf.RoundToInt(K * ((aWon ? 1f : 0f) - expected)));
    }
}
