using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
	private Tutorial.TutorialInfo currentInfo;
	
	public Image background;
	public Text header;
	public Text description;
	public Image explenationImg;
	
	// Use this for initialization
	void Start()
	{
	} 
	
	// Update is called once per frame
	void Update()
	{	
	}

	public void OnClose()
	{
		currentInfo?.onClose?.Invoke();
	}
	
	public void ShowTutorial(Tutorial.TutorialInfo info)
	{
	}
}
