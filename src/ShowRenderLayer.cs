/*
 * Copies the Renderer's sorting order into a public field each frame, keeping the last value if no
 * Renderer exists.
 */
using UnityEngine;

public class ShowRenderLayer : MonoBehaviour {

    public int sortingOrder;
    private Renderer owner;

    void Start()
    {
        owner = GetComponent<Renderer>();
    }

    void Update()
    {
        if (owner != null)
        {
            sortingOrder = owner.sortingOrder;
        }
    }
}
