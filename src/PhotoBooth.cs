/*
 * From the context menu, seats a copy of each hero with a normal facial expression, captures a
 * screenshot passing the hero's localized name, then destroys the copy.
 */
using UnityEngine;
using FenleLio.Singletons;
using FenleLio.Management;

public class PhotoBooth : MonoBehaviour
{	
	public Camera camera;
	public Transform seat;

	public ScreenCapture capture;

	// Use this for initialization
	void Start ()
	{	

	}

	[ContextMenu("Create Photo Set")]
	public void CreatePhotoSet()
	{
		var heroes = GameData.GetInstance().allHeroes;
		for (int i = 0; i < heroes.Count; i++)
		{
			var obj = Instantiate(heroes[i].gameObject);

			var faceController = obj.GetComponentInChildren<FaceController>();
			if (faceController != null) faceController.SetFacialExpression(FacialExpression.FacialExpress.Normal);

			obj.transform.SetParent(seat);
			obj.transform.ResetVal();

			capture.PrintScreen(FenleLio.TextLocalization.Localizer.GetString(heroes[i].name, FenleLio.TextLocalization.TextType.SwipeFighters));

			// Immediate destruction clears the seat before the next hero is placed, since all
			// heroes are handled within one call.
			DestroyImmediate(obj);
		}
	}
}
