/*
 * Resizes its RectTransform between startSize (0) and endSize (1).
 */
using UnityEngine;

public class RectLerper : Lerper
{
    public Vector2 startSize;
    public Vector2 endSize;

    protected override void Apply(float percentage)
    {
        ((RectTransform)transform).sizeDelta = Vector2.Lerp(startSize, endSize, percentage);
    }
}
