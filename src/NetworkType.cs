/*
 * Which side of a match an action belongs to: the player on this device or the opponent (the
 * computer in a local game, the other device in an online one).
 */
public enum NetworkType
{
    Player,
    Enemy
}
