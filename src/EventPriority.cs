/*
 * When a game event handler runs: First handlers run before Last ones.
 */
public enum EventPriority
{
    First,
    Last
}
