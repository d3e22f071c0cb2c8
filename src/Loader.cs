/*
 * Loops an Image's fill between 0 and 1 at one unit per second, reversing the fill direction at
 * each end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Loader : MonoBehaviour
{
    Image image;
    private void OnEnable()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        // Stops any earlier loop before starting a new one, so only one coroutine drives the fill.
        StopAllCoroutines();
        StartCoroutine(DoLoader());
    }

    IEnumerator DoLoader()
    {
        // Starts counterclockwise from 0, so on the first frame fill goes negative and flips to
        // clockwise. Fill can overshoot 0 or 1 by one frame's step before it turns.
        image.fillClockwise = false;
        image.fillAmount = 0;
        float fill = 0;
        while (true)
        {
            fill += Time.deltaTime * (image.fillClockwise ? 1 : -1);
            if (!image.fillClockwise)
            {
                if (fill < 0)
                {
                    image.fillClockwise = true;
                }
            }
            else
            {
                if (fill > 1)
                {
                    image.fillClockwise = false;
                }
            }
            image.fillAmount = fill;
            yield return null;
        }
    }
}
