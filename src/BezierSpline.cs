/*
 * A cubic Bezier curve through four control points, placed relative to this object.
 */
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];

    public Vector3 GetPoint(float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return transform.position + u * u * u * points[0] + 3f * u * u * t * points[1] + 3f * u * t * t * points[2] + t * t * t * points[3];
    }
}
