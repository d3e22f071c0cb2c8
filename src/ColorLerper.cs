/*
 * Fades the color of the UI graphic on its object over time: from one color to another, or along
 * a gradient, forwards or backwards. Going backwards along a gradient ends by deactivating the
 * object. A new fade replaces a running one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorLerper : MonoBehaviour
{
    public void LerpTo(Color from, Color to, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(Lerp(t => Color.Lerp(from, to, t), duration, false));
    }

    public void LerpTo(Gradient colors, float duration, bool forward)
    {
        StopAllCoroutines();
        StartCoroutine(Lerp(t => colors.Evaluate(forward ? t : 1f - t), duration, !forward));
    }

    IEnumerator Lerp(Func<float, Color> colorAt, float duration, bool deactivateAtEnd)
    {
        Graphic graphic = GetComponent<Graphic>();
        float start = Time.time;
        float t = 0f;
        while (t < 1f)
        {
            t = duration > 0f ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
            graphic.color = colorAt(t);
            if (t < 1f)
                yield return null;
        }
        if (deactivateAtEnd)
            gameObject.SetActive(false);
    }
}
