/*
 * Spins the object every frame by rotationDir times rotationSpeed per second, scaled by frame
 * time.
 */
using UnityEngine;

public class RotateThis : MonoBehaviour {

	public Vector3 rotationDir;
	public float rotationSpeed;

	// Update is called once per frame
	void Update () {
        transform.Rotate(rotationDir * rotationSpeed * Time.deltaTime);
	}

}
