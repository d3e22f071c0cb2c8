/*
 * Stretches and rotates a RectTransform so that its height spans the segment from start to end.
 */
using UnityEngine;

namespace FenleLio.UI
{
    public class UI_Line : MonoBehaviour
    {
        private RectTransform rectTransform;

        public void SetPosition(Vector2 start, Vector2 end)
        {
            rectTransform = GetComponent<RectTransform>();
            rectTransform.localPosition = start;

            Vector2 startToEnd = end - start;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, startToEnd.magnitude);

            // Worked example: with end - start = (10,0), Atan2 gives 0°, so rotationZ is 90 and
            // the rect turns by -90°. With (0,10), Atan2 gives 90° and there is no rotation.
            float rotationZ = 90 - (Mathf.Atan2(startToEnd.y, startToEnd.x) * Mathf.Rad2Deg);
            rectTransform.rotation = Quaternion.Euler(0, 0, -rotationZ);
        }
    }
}
