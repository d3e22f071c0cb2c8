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

            Vector2 n = end - start;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, n.magnitude);

            float rotationZ = 90 - (Mathf.Atan2(n.y, n.x) * Mathf.Rad2Deg);
            rectTransform.rotation = Quaternion.Euler(0, 0, -rotationZ);
        }
    }
}
