using UnityEngine;

public class OriginalPositionStore : MonoBehaviour
{
	Vector3 _originalPosition;

	void Start ()
	{
		_originalPosition = transform.position;
	}

	public void ResetPosition()
	{
		transform.position = _originalPosition;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
