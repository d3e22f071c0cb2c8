/*
 * A badge on a button: EnableIcon shows it with a short text such as "3" or "!", DisableIcon hides
 * it.
 */
using TMPro;
using UnityEngine;

public class NotificationIcon : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void EnableIcon(string iconText)
    {
        gameObject.SetActive(true);
        text.text = iconText;
    }

    public void DisableIcon()
    {
        gameObject.SetActive(false);
    }
}
