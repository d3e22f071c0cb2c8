/*
 * Runs in the editor and checks a line-plane intersection visually. Each frame it makes sure a
 * sphere, cube and quad exist under this object and aligns the quad to plane. It then builds a
 * line from the sphere's position and forward over useDistance, and moves the cube to the point
 * that Intersection.LineVsPlane writes out.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaneIntersectionTest : MonoBehaviour
{
    public GameObject pointOrigin;
    public GameObject planeIndicator;
    public Intersection.Plane3D plane;

    public GameObject intersectionIndicator;

    public bool Init = false;

    public float useDistance = 3.0f;

    void Update()
    {
        if (pointOrigin == null)
        {
            pointOrigin = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            pointOrigin.transform.SetParent(transform);
            pointOrigin.transform.localPosition = Vector3.zero;
            // Missing markers are recreated at zero scale, so they stay invisible until someone
            // scales them up; the cube and quad below work the same way.
            pointOrigin.transform.localScale = Vector3.zero;
        }
        
        if (intersectionIndicator == null)
        {
            intersectionIndicator = GameObject.CreatePrimitive(PrimitiveType.Cube);
            intersectionIndicator.transform.SetParent(transform);
            intersectionIndicator.transform.localPosition = Vector3.zero;
            intersectionIndicator.transform.localScale = Vector3.zero;
        }

        if (planeIndicator == null)
        {
            planeIndicator = GameObject.CreatePrimitive(PrimitiveType.Quad);
            planeIndicator.transform.SetParent(transform);
            planeIndicator.transform.localPosition = Vector3.zero;
            planeIndicator.transform.localScale = Vector3.zero;
        }

        if (Init)
        {
            // Init works as a one-shot switch and clears itself. It places the plane at x = 26
            // facing -x and the sphere at x = 24.7 facing +x, which is 1.3 units before the plane
            // and within the default useDistance of 3.
            Init = false;
            plane.position = new Vector3(26.0f, 2.0f, 38.0f);
            plane.normal = new Vector3(-1.0f, 0.0f, 0.0f);

            pointOrigin.transform.position = new Vector3(24.7f, 2.0f, 41.8f);
            pointOrigin.transform.forward = new Vector3(1.0f, 0.0f, 0.0f);
        }

        if (pointOrigin != null && intersectionIndicator != null && planeIndicator != null)
        {
            planeIndicator.transform.position = plane.position;
            planeIndicator.transform.forward = plane.normal;

            Intersection.LineSegmentDist line = new Intersection.LineSegmentDist(pointOrigin.transform.position, pointOrigin.transform.forward, useDistance);
            Vector3 output = new Vector3();
            Intersection.LineVsPlane(ref line, plane, out output);

            intersectionIndicator.transform.position = output;
        }
    }
}
