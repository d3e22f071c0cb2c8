/*
 * Holds light settings and publishes the most recently started instance through a static
 * reference; GetInstance returns null before any Start, and Dissable and Enable then do nothing.
 */
using UnityEngine;

public class Sun : MonoBehaviour
{
    private static Sun ourInstance = null;

    public Gradient lightColor;
    public float lightStrength;
    public Vector3 direction;

    public static Sun GetInstance()
    {
        return ourInstance;
    }

    void Start()
    {
        ourInstance = this;
    }

    public static void Dissable()
    {
        if(ourInstance != null)
        {
            ourInstance.gameObject.SetActive(false);
        }
    }

    public static void Enable()
    {
        if (ourInstance != null)
        {
            ourInstance.gameObject.SetActive(true);
        }
    }
}
