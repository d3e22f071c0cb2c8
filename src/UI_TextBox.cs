/*
 * Shows a localized hint bubble beside a target UI element and starts closing it on the next
 * press. Open places and mirrors it and forces a layout pass. Update calls Close on a press, and
 * Close stops the polling and fires the close animation. Open is ignored until OnClosed
 * deactivates the object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using FenleLio.TextLocalization;

public class UI_TextBox : MonoBehaviour {
    private RectTransform rt = null;
    public RectTransform flipperTransform = null;
    public TextMeshProUGUI bodyText = null;
    public Animator anim = null;

    private ContentSizeFitter textSizeFitter = null;
    private ContentSizeFitter boxSizeFitter = null;
    private HorizontalLayoutGroup layoutGroup = null;

    /// <summary>
    /// Looks up components only on first use; bodyText and flipperTransform must already be
    /// assigned.
    /// </summary>
    private void Initialize()
    {
        if (rt == null)
            rt = GetComponent<RectTransform>();

        if (textSizeFitter == null)
            textSizeFitter = bodyText.GetComponent<ContentSizeFitter>();

        if (boxSizeFitter == null)
            boxSizeFitter = flipperTransform.GetComponent<ContentSizeFitter>();

        if (layoutGroup == null)
            layoutGroup = flipperTransform.GetComponent<HorizontalLayoutGroup>();
    }

    public void Open(RectTransform target, string text, bool flipVertically = false, bool flipHorizontally = false)
    {
        // A second Open while the bubble is shown, or still playing its close animation, does
        // nothing.
        if (gameObject.activeSelf == true)
            return;

        Initialize();
        gameObject.SetActive(true);
        enabled = true;
        anim.SetTrigger("Open");
        bodyText.text = Localizer.GetString(text, TextType.SwipeFighters, new string[0]);
        rt.position = target.position;
        Vector3 flipScale = new Vector3(1, 1, 1);

        if (flipVertically)
        {
            // Shifts by half the target's height, up when flipped and down otherwise; a
            // 100-unit-tall target moves it 50 units.
            rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y + (target.rect.height * 0.5f), 0);
            flipScale.y = -1;
        }
        else
        {
            rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - (target.rect.height * 0.5f), 0);
        }

        if (flipHorizontally)
        {
            flipScale.x = -1;
        }

        flipperTransform.localScale = flipScale;
        bodyText.rectTransform.localScale = flipScale;
        // Forces the text mesh, fitters and layout to update now, so the box fits the new text
        // this frame rather than a frame later.
        bodyText.ForceMeshUpdate();
        textSizeFitter.SetLayoutVertical();
        Canvas.ForceUpdateCanvases();
        boxSizeFitter.SetLayoutVertical();
        layoutGroup.CalculateLayoutInputVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            Close();
    }

    public void Close()
    {
        // Disabling the component stops Update, so further presses do nothing until the next Open.
        enabled = false;
        anim.SetTrigger("Close");
    }

    public void OnClosed()
    {
        gameObject.SetActive(false); 
    }
}
