/*
 * Keeps this object at a fixed offset from a target, every frame.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
