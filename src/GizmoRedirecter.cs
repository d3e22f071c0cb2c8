/*
 * Holds a parameterless callback, collider and renderer references and a global showCollision
 * switch. Its Start and Update are empty, so it only stores these for other code.
 */
using UnityEngine;


public class GizmoRedirecter : MonoBehaviour
{
    public RedirectFunction redirectTo;
    public static bool showCollision = false;

    public bool drawSelf = false;
    public BoxCollider box;
    public SphereCollider sphere;
    public MeshCollider mesh;
    public MeshRenderer renderer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public delegate void RedirectFunction();
}
