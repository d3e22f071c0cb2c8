using UnityEngine;
using TMPro;

public class GemShower : MonoBehaviour
{
	public TextMeshProUGUI text;
	// Use this for initialization
	void Start ()
	{
		
	}

	void Reset()
	{
		text = GetComponent<TextMeshProUGUI>();
	}
	
	// Update is called once per frame
	void Update () {
		text.text = GameData.GetInstance().playerData.hardCurrency.ToString();
	}
}
