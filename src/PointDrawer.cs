/*
 * Draws editor gizmos for segment-versus-triangle tests and for pairing two point sets, and offers
 * context-menu tools that fill its lists. With exactly three points and two targets, it only tests
 * the target segment against the point triangle. Otherwise it outlines points and targets, links
 * each point to a target, and colours each stored triangle by whether the segment between
 * firstPoint and secondPoint hits it. LoadTriangles fills triangles from a mesh, and Sort reorders
 * targets to pair with points and sets volume. Stored positions are offsets added to the object's
 * position, without rotation or scale.
 */
using UnityEngine;
using System.Collections.Generic;
using FenleLio;
using FenleLio.Singletons;

public class PointDrawer : MonoBehaviour 
{
	public Vector3 target = new Vector3();
	public List<Vector3> points = new List<Vector3>();
	public Color color = Color.white;
	public List<Vector3> targets = new List<Vector3>();
	public Mesh loadFrom;
	public List<Triangle> triangles = new List<Triangle>();
	public GameObject firstPoint;
	public GameObject secondPoint;
	/// <summary>
	/// Holds the first triangle hit in the last draw that had a hit; it keeps its old value when
	/// nothing is hit.
	/// </summary>
	public Intersection.Triangle debugTriangle = new Intersection.Triangle();
	public float volume;

	void OnDrawGizmos()
	{
		// Special case: tests the segment targets[0]-targets[1] against the triangle formed by the
		// three points.
		if (points.Count == 3 && targets.Count == 2)
		{
			Intersection.LineSegment3D line = new Intersection.LineSegment3D(targets[0], targets[1]);
			Intersection.Triangle tri = new Intersection.Triangle();
			tri.myPoints = points.ToArray();
			Vector3 intersection;
			if (Intersection.LineVsTriangle(line, tri, out intersection))
			{
				// The part up to the hit uses whatever gizmo colour is current; the rest is drawn
				// green.
				Gizmos.DrawLine(transform.position + targets[0], transform.position + intersection);
				Gizmos.color = Color.green;
				Gizmos.DrawLine(transform.position + intersection, transform.position + targets[1]);
			}
			else
				Gizmos.DrawLine(transform.position + targets[0], transform.position + targets[1]);
			Gizmos.color = Color.white;
			// The index wraps to 0 after the last point, closing the outline.
			for (int i = 0; i < points.Count; i++)
				Gizmos.DrawLine(transform.position + points[i], transform.position + points[i + 1 >= points.Count ? 0 : i + 1]);


			return;
		}
		Gizmos.color = color;
		for (int i = 0; i < points.Count; i++) 
		{
			Gizmos.DrawLine(transform.position + points[i], transform.position + points[i + 1 >= points.Count ? 0: i + 1]);
			// Points beyond the end of targets are linked to the single target field instead.
			if (targets.Count <= i)
				Gizmos.DrawLine(transform.position + points[i], transform.position + target);
			else
				Gizmos.DrawLine(transform.position + points[i], transform.position + targets[i]);
		}
		for (int i = 0; i < targets.Count; i++) 
		{
			Gizmos.DrawLine(transform.position + targets[i], transform.position + targets[i + 1 >= targets.Count ? 0: i + 1]);
		}
		{
			bool wasUsing = false;
			for (int i = 0; i < triangles.Count; i++) 
			{
				if (firstPoint != null && secondPoint != null) {
					// Subtracting transform.position puts the segment in the same offset space as
					// the triangle points.
					Intersection.LineSegment3D line = new Intersection.LineSegment3D(firstPoint.transform.position - transform.position, secondPoint.transform.position- transform.position);
					Vector3 intersection;
					Intersection.Triangle tri = new Intersection.Triangle();
					tri.myPoints = triangles[i].points;
					if (Intersection.LineVsTriangle(line, tri, out intersection)) {
						triangles[i].Draw(Color.red, transform.position);
						// Only the first triangle hit in this draw becomes debugTriangle.
						if (!wasUsing) {
							debugTriangle = tri;
							wasUsing = true;
						}
					}else
						triangles[i].Draw(Color.white, transform.position);
				}
				else
					triangles[i].Draw(Color.white, transform.position);
			}
		}
		if (firstPoint != null && secondPoint != null) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(firstPoint.transform.position, secondPoint.transform.position);
			Intersection.LineSegment3D line = new Intersection.LineSegment3D(firstPoint.transform.position - transform.position, secondPoint.transform.position- transform.position);
			Vector3 intersection;
			if (Intersection.LineVsTriangle(line, debugTriangle, out intersection))
				Gizmos.color = Color.red;
			else
				Gizmos.color = Color.green;
			// A sphere of radius 1.02 marks the intersection, red on a hit against debugTriangle
			// and green otherwise.
			Gizmos.DrawSphere(intersection + transform.position, 1.02f);

			for (int i = 0; i < debugTriangle.myPoints.Length; i++) 
			{
				Gizmos.DrawLine(transform.position + debugTriangle.myPoints[i], transform.position + debugTriangle.myPoints[i + 1 >= debugTriangle.myPoints.Length ? 0:i + 1]);
			}
		}
	}

	[System.Serializable]
	public class Triangle
	{
		/// <summary>
		/// Three offsets; Draw joins them in order and closes back to the first.
		/// </summary>
		public Vector3[] points = new Vector3[3];
		public void Draw(Color color, Vector3 position){
			Gizmos.color = color;
			for (int i = 0; i < points.Length; i++) {
				Gizmos.DrawLine(position + points [i], position + points [i + 1 >= points.Length ? 0 : i + 1]);
			}
		}
	}
	[System.Serializable]
	public class TriangleLink
	{
		public List<Triangle> points = new List<Triangle>();
		public void Draw(Color color, Vector3 position){
		}
	}

	[ContextMenu("Load Triangles")]
	public void LoadTriangles()
	{
		System.DateTime timeA = SingletonCreate<GameManager>.Instance.GetServerTime(null);
		int triCount = triangles.Count;
		// Reads the mesh index buffer in threes, one triangle each; new triangles are appended
		// after any already stored, and triCount tracks the next slot.
		for (int i = 0; i < loadFrom.triangles.Length; i+=3) {
			triangles.Add(new Triangle());
			triangles [triCount].points [0] = loadFrom.vertices [loadFrom.triangles [i + 0]];
			triangles [triCount].points [1] = loadFrom.vertices [loadFrom.triangles [i + 1]];
			triangles [triCount].points [2] = loadFrom.vertices [loadFrom.triangles [i + 2]];
			triCount++;
		}
		// Logs the gap in milliseconds between two GetServerTime readings taken around the loop.
		Debug.LogError("Time:" + (SingletonCreate<GameManager>.Instance.GetServerTime(null) - timeA).TotalMilliseconds);
	}

	[ContextMenu("Sort points")]
	public void Sort()
	{
		List<Vector3> result = new List<Vector3>();
		// Greedy pairing: each point in order takes the nearest remaining target by squared
		// distance, and that target is removed so none is used twice. For example, points
		// (0,0,0),(10,0,0) and targets (9,0,0),(1,0,0) give targets (1,0,0),(9,0,0).
		for (int j = 0; j < points.Count; j++) {
			int lowestIndex = -1;
			// Starting bound on squared distance: a target more than 10000 units away is never
			// picked and ends up among the leftovers.
			float distance = 100000000;
			for (int i = 0; i < targets.Count; i++) {
				float tDist = (targets [i] - points [j]).sqrMagnitude;
				if (tDist < distance) {
					distance = tDist;
					lowestIndex = i;
				}
			}
			if (lowestIndex != -1) {
				result.Add (targets [lowestIndex]);
				targets.RemoveAt (lowestIndex);
			}
		}
		// Targets left after every point is paired keep their old order at the end.
		result.AddRange(targets);
		targets = result;
		// volume keeps its previous value when either list has fewer than three entries.
		if (targets.Count < 3 || points.Count < 3)
			return;
		// Half the length of edge 0-1 times the distance from its midpoint to entry 2; for
		// (0,0,0),(2,0,0),(1,3,0) that is 2*3/2 = 3.
		float area = ((Vector3.Lerp (targets [0], targets [1], 0.5f) - targets [2]).magnitude * (targets [0] - targets [1]).magnitude) / 2f;
		float net = ((Vector3.Lerp (points [0], points [1], 0.5f) - points [2]).magnitude * (points [0] - points [1]).magnitude) / 2f;
		// Averages the two areas and multiplies by the distance between two reference points, each
		// halfway between entry 2 and the midpoint of edge 0-1 of its own set.
		volume = Mathf.Lerp(area, net, 0.5f) * (Vector3.Lerp(points[2],Vector3.Lerp(points[0],points[1],0.5f),0.5f) - Vector3.Lerp(targets[2],Vector3.Lerp(targets[0],targets[1],0.5f),0.5f)).magnitude;
	}
	[ContextMenu("Fill")]
	public void Fill()
	{
	}
	[ContextMenu("Claim triangles")]
	public void ClaimTriangles()
	{
	}
}
