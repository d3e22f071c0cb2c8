/*
 * Draws an editor gizmo box around a mesh's vertex bounds, plus a grid of spheres near its centre.
 * On the first draw it finds the Renderer and, if no mesh is set, takes the MeshFilter's shared
 * mesh and folds its vertices into minSize and maxSize; later draws reuse those fields. The box is
 * scaled by the object's lossy scale and turned by its rotation. The sphere grid is laid out from
 * spawnCount around the box centre.
 */
using UnityEngine;
using System.Collections.Generic;
using FenleLio;

public class ShowRenderBox : MonoBehaviour {
	private Renderer renderer;
	public Vector3 minSize = new Vector3(0,0,0);
	public Vector3 maxSize = new Vector3(0,0,0);
	public Mesh renderedMesh;
	public List<GameObject> miniRocks = new List<GameObject>();
	public int spawnCount = 1;

	void OnDrawGizmos()
	{
        // Cached across calls; with no Renderer nothing is drawn.
        if (renderer == null)
            renderer = GetComponent<Renderer>();
        if (renderer == null)
			return;
		// Bounds are scanned only while renderedMesh is unset, so a mesh assigned in the inspector
		// uses the stored minSize and maxSize as they are; clearing renderedMesh forces a rescan.
		if (renderedMesh == null) {
			renderedMesh = GetComponent<MeshFilter>().sharedMesh;
			// Large starting values so the first vertex replaces them through GetMin and GetMax.
			minSize = new Vector3(100000000, 100000000, 100000000);
			maxSize = new Vector3(-100000000, -100000000, -100000000);
			for (int i = 0; i < renderedMesh.vertices.Length; i++) {
				minSize = renderedMesh.vertices [i].GetMin (minSize);
				maxSize = renderedMesh.vertices [i].GetMax (maxSize);
			}
		}
        Gizmos.color = new Color(1f, 1f, 1f, 1f);
		// The bounds centre is added to the position without rotation or scale, while ext is half
		// the size, scaled, and rotated per corner below.
		Vector3 middle = minSize * 0.5f + maxSize * 0.5f + transform.position;
		Vector3 ext = (maxSize - minSize).Mul(transform.lossyScale) / 2f;
		// Twelve lines, each between two rotated corner offsets around middle.
		Gizmos.DrawLine(middle + transform.rotation * ext, middle + transform.rotation * new Vector3(-ext.x, ext.y, ext.z));
		Gizmos.DrawLine(middle + transform.rotation * ext, middle + transform.rotation * new Vector3(ext.x, ext.y, -ext.z));
		Gizmos.DrawLine(middle + transform.rotation * ext, middle + transform.rotation * new Vector3(ext.x, -ext.y, ext.z));

		Gizmos.DrawLine(middle - transform.rotation * ext, middle + transform.rotation * new Vector3(-ext.x, -ext.y, ext.z));
		Gizmos.DrawLine(middle - transform.rotation * ext, middle + transform.rotation * new Vector3(ext.x, -ext.y, -ext.z));
		Gizmos.DrawLine(middle - transform.rotation * ext, middle + transform.rotation * new Vector3(-ext.x, ext.y, -ext.z));

		Gizmos.DrawLine(middle - transform.rotation * new Vector3(ext.x, ext.y, -ext.z), middle + transform.rotation * new Vector3(-ext.x, ext.y, ext.z));
		Gizmos.DrawLine(middle - transform.rotation * new Vector3(-ext.x, ext.y, ext.z), middle + transform.rotation * new Vector3(ext.x, ext.y, -ext.z));
		Gizmos.DrawLine(middle - transform.rotation * new Vector3(-ext.x, ext.y, -ext.z), middle + transform.rotation * new Vector3(ext.x, -ext.y, -ext.z));

		Gizmos.DrawLine(middle - transform.rotation * new Vector3(ext.x, -ext.y, ext.z), middle + transform.rotation * new Vector3(ext.x, ext.y, -ext.z));
		Gizmos.DrawLine(middle - transform.rotation * new Vector3(ext.x, ext.y, -ext.z), middle + transform.rotation * new Vector3(ext.x, -ext.y, ext.z));
		Gizmos.DrawLine(middle - transform.rotation * new Vector3(ext.x, -ext.y, -ext.z), middle + transform.rotation * new Vector3(-ext.x, ext.y, -ext.z));

		// A fixed seed makes any draws from Unity's random state repeat on every repaint.
		UnityEngine.Random.InitState(1);

        List<Vector3> positions = new List<Vector3>();

        // Grid width is the square root of spawnCount, rounded. For example, 10 gives 3 columns,
        // so j%3 is the column and j/3 the row; spawnCount 0 gives 0 and the loop never runs.
        int tempCount = (int)(Mathf.Sqrt(spawnCount)+0.5f);
        // After quartering, columns span from -ext to +ext, a quarter of the box's scaled width.
        ext /= 4f;

        // Kept at least 1 so a one-column grid does not divide by zero; spawnCount 4 gives columns
        // at -ext.x and +ext.x.
        float countMax = Mathf.Max(tempCount-1, 1);

        for (int j = 0; j < spawnCount; j++)
        {
            // Offsets lie in the unrotated world x-z plane at middle's height. When spawnCount is
            // not a square, the row can exceed countMax, placing those spheres beyond +ext.z. Each
            // position is then passed to Random with a spread of (20,0,20).
            positions.Add(middle + new Vector3(ext.x * ((j % tempCount) / countMax) * 2 - ext.x, 0, ext.z * ((j / tempCount) / countMax) * 2 - ext.z));
            positions[j] = positions[j].Random(new Vector3(20f, 0, 20f));
        }



        // Each position is drawn as a sphere of radius 50 in the white set above.
        for (int j = 0; j < positions.Count; j++)
            Gizmos.DrawSphere(positions[j], 50f);
    }
}
