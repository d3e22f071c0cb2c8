using UnityEngine;

public class RotatingLoader : MonoBehaviour
{
	public float rotationSpeed = 360;
	// Update is called once per frame
	void Update ()
	{
		transform.rotation = Quaternion.Euler(0, 0, Time.time * rotationSpeed);
	}
}
