/*
 * Moves one float property of the material of the UI graphic on its object from one value to
 * another over time. A new move replaces a running one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MaterialLerper : MonoBehaviour
{
    public string propertyName = "_Progress";

    public void LerpTo(float from, float to, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(Lerp(from, to, duration));
    }

    IEnumerator Lerp(float from, float to, float duration)
    {
        Material material = GetComponent<Graphic>().material;
        float start = Time.time;
        float t = 0f;
        while (t < 1f)
        {
            t = duration > 0f ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
            material.SetFloat(propertyName, Mathf.Lerp(from, to, t));
            if (t < 1f)
                yield return null;
        }
    }
}
