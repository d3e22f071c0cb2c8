/*
 * A cubic Bezier curve's four control points, placed relative to this object.
 */
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];
}
