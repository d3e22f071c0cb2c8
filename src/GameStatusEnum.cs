/*
 * Where a match stands: counting down, being fought, or over with the local player's result.
 */
public enum GameStatusEnum
{
    Starting,
    InProgress,
    Victory,
    Defeat
}
