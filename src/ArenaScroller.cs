/*
 * Scales the arena images of a horizontal scroll list by their distance from this object's
 * position: the image in the middle is drawn full size and the others shrink toward minScale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaScroller : MonoBehaviour
{
	public float minScale = 0.7f;
	public float falloffDistance = 600f;

	private List<Image> scalableObjects = new List<Image>();

	public void AddScalableObject(Image image)
	{
		if (image != null && !scalableObjects.Contains(image))
		{
			scalableObjects.Add(image);
		}
	}

	void Update()
	{
		scalableObjects.RemoveAll(image => image == null);
		for (int i = 0; i < scalableObjects.Count; i++)
		{
			float distance = Mathf.Abs(scalableObjects[i].transform.position.x - transform.position.x);
			float scale = Mathf.Lerp(1f, minScale, Mathf.Clamp01(distance / falloffDistance));
			scalableObjects[i].transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
