/*
 * Sets the grid's cell width to this rect's width and its cell height to cellHeight. OnValidate
 * reapplies this when values change in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCellSize : MonoBehaviour
{
    public float cellHeight = 400;

    private void OnEnable()
    {
        RectTransform rt = GetComponent<RectTransform>();
        GridLayoutGroup glg = GetComponent<GridLayoutGroup>();
        glg.cellSize = new Vector2(rt.rect.width, cellHeight);
    }

    private void OnValidate()
    {
        OnEnable();
    }
}
