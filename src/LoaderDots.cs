/*
 * Animates the localized connecting label with one, two, then three dots, changing every half
 * second. While PlayFabHandler reports a failed connection it shows the reconnecting message
 * instead, with reconnectTime to one decimal, refreshed every frame.
 */
using System.Text;
using UnityEngine;
using TMPro;
using FenleLio.TextLocalization;

public class LoaderDots : MonoBehaviour
{
	TextMeshProUGUI connectingText;
	float updateTextIn = 0;
	int updateTextId = 0;

	void Awake ()
	{
		string connectingWord = Localizer.GetString("Splash_Connecting", FenleLio.TextLocalization.TextType.SwipeFighters);
		connectingText = GetComponent<TextMeshProUGUI>();
		connectingText.text = "<b>" + connectingWord + "...</b>";
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (PlayFabHandler.didFailToConnect)
		{
			connectingText.text = "<b>" + Localizer.GetString("Splash_Reconnecting", TextType.SwipeFighters, new string[] { PlayFabHandler.reconnectTime.ToString("0.0") }) + " </b>";
			return;
		}

		updateTextIn -= Time.deltaTime;
		if (updateTextIn < 0) {
			string connectingWord = Localizer.GetString("Splash_Connecting", FenleLio.TextLocalization.TextType.SwipeFighters);
			// Missing dots are added in a fully transparent colour so they keep their space while
			// unseen; the id then cycles 0, 1, 2 and back to 0.
			if (updateTextId == 0)
				connectingText.text = "<b>" + connectingWord + ".</b>" + "..".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
			if (updateTextId == 1)
				connectingText.text = "<b>" + connectingWord + "..</b>" + ".".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
			if (updateTextId == 2)
			{
				connectingText.text = "<b>" + connectingWord + "...</b>";
				updateTextId = -1;
			}
			updateTextId += 1;
			updateTextIn = 0.5f;
		}
	}
}
