/*
 * Blends this object's rotation, position and local scale from the values captured in MoveTo
 * toward a target GameObject's transform over maxDuration seconds. MoveTo resets the elapsed time.
 * Update then advances it each frame and reads the target's transform afresh, so a moving target
 * is followed, and IsDone reports when the blend is complete.
 */
using UnityEngine;

public class SmoothMover : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 startScale;
    private Quaternion startRotation;
    private GameObject moveTo;
    
    public float maxDuration = 1;
    /// <summary>
    /// float.MaxValue keeps the object idle, with IsDone true, until MoveTo sets this to 0.
    /// </summary>
    private float duration = float.MaxValue;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(duration<maxDuration)
        {
            duration += Time.deltaTime;
            // Clamping makes the last frame land exactly on the target: with maxDuration 1, 0.98
            // plus a 0.05 frame gives 1.03, which is cut back to 1.
            if(duration>maxDuration)
            {
                duration = maxDuration;
            }

            transform.rotation = Quaternion.Slerp(startRotation, moveTo.transform.rotation, duration / maxDuration);
            transform.position = Vector3.Lerp(startPosition, moveTo.transform.position, duration / maxDuration);
            var flipped = moveTo.transform.localScale.FlipDir(startScale);
            transform.localScale = Vector3.Slerp(startScale, flipped, duration / maxDuration);
        }
    }

    public bool IsDone()
    {
        return duration >= maxDuration;
    }

    public void MoveTo(GameObject targetObj)
    {
        duration = 0;
        moveTo = targetObj;
        startPosition = transform.position;
        startRotation = transform.rotation;
        startScale = transform.localScale;

    }
}
