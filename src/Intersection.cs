/*
 * Small geometry tests: whether a point lies inside an axis-aligned box.
 */
using UnityEngine;

/// <summary>
/// Tests whether a point lies in an axis-aligned box stored as its lowest corner plus size, with
/// points on the edges counting as inside.
/// </summary>
public static class Intersection
{
    public struct Box
    {
        public Vector2 position;
        public Vector2 size;

        public Box(Vector2 aPosition, Vector2 aSize)
        {
            position = aPosition;
            size = aSize;
        }
    }

    public static bool PointInsideBox(Box aBox, Vector2 aPoint)
    {
        // A box at (0,0) of size (2,1) holds (2,1); a negative size component makes that axis
        // match no point.
        return aPoint.x >= aBox.position.x && aPoint.x <= aBox.position.x + aBox.size.x &&
               aPoint.y >= aBox.position.y && aPoint.y <= aBox.position.y + aBox.size.y;
    }
}
