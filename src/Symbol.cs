/*
 * A gesture the player can draw in a fight. LineH is the light punch, Side the kick, W and Z the two
 * special attacks, Bag the rage attack and LineV the block.
 */
public class Symbol
{
    public enum SymbolType
    {
        LineH,
        LineV,
        Side,
        W,
        Z,
        Bag
    }
}
