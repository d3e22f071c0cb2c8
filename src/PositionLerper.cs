/*
 * Moves its object's local position between startPosition (0) and endPosition (1).
 */
using UnityEngine;

public class PositionLerper : Lerper
{
    public Vector3 startPosition;
    public Vector3 endPosition;

    protected override void Apply(float percentage)
    {
        transform.localPosition = Vector3.Lerp(startPosition, endPosition, percentage);
    }
}
