/*
 * Moves and shakes a stage backdrop. Move starts a timed interpolation of the movable part along
 * x, and Update advances it each frame through moveCurve until the duration elapses. AddShake
 * returns the shakable objects to their stored positions and shakes the ground objects with
 * iTween. CompensateForCamera scales the shakable children up as the aspect ratio goes from 9:16
 * toward 3:4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    public GameObject moveablePart;
    [NonSerialized] Vector3 targetPosition;
    [NonSerialized] Vector3 currentPosition;
    public List<OriginalPositionStore> shakableObjects = new List<OriginalPositionStore>();
    public List<GameObject> ground = new List<GameObject>();

    public Vector2 minMaxMovePosition = new Vector2(-4.1f, 5f);

    public AnimationCurve moveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// A starting duration above the maximum keeps Update idle until Move is called.
    /// </summary>
    [NonSerialized] float moveDuration = 10f;
    [NonSerialized] float maxMoveDuration = 1f;

    void Start()
    {

    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor; it appends inactive
    /// children too and doesn't clear the list first.
    /// </summary>
    void Reset()
    {
        shakableObjects.AddRange(GetComponentsInChildren<OriginalPositionStore>(true));
    }

    void Update()
    {
        // Requiring a positive maximum avoids dividing by zero when Move gets zero time.
        if (maxMoveDuration > 0 && moveDuration < maxMoveDuration)
        {
            moveDuration += Time.deltaTime;
            moveablePart.transform.localPosition = Vector3.Lerp(currentPosition, targetPosition,
                                                                moveCurve.Evaluate(Mathf.Clamp01(moveDuration / maxMoveDuration)));
        }
    }

    public void AddShake(float power, float time)
    {
        for (int i = 0; i < shakableObjects.Count; i++)
        {
            shakableObjects[i].ResetPosition();
        }

        for (int i = 0; i < ground.Count; i++)
        {
            // Amplitude is 0.025 per unit of power on x and y only; a power of 4 gives 0.1.
            iTween.ShakePosition(ground[i], new Vector3(1, 1, 0) * 0.025f * power, time);

        }
    }

    public void Move(Vector3 direction, float time)
    {
        moveDuration = 0;
        maxMoveDuration = time;

        currentPosition = moveablePart.transform.localPosition;
        // Starts from the midpoint of the previous target and the current x. Example: current 0,
        // previous target 4 and direction 2 give 2 + 2 = 4, then Clamp with minMaxMovePosition is
        // applied. The target's y and z stay at the current ones.
        var middlePoint = Mathf.Lerp(targetPosition.x, currentPosition.x, 0.5f);
        targetPosition = moveablePart.transform.localPosition;

        targetPosition.x = (middlePoint + direction.x).Clamp(minMaxMovePosition);
    }

    public void CompensateForCamera()
    {
        float minAspectRatio = (9 / 16f);
        float maxAspectRatio = (3 / 4f);
        float currentAspectRatio = (float)Screen.width / Screen.height;
        float compensateAmount = Mathf.Lerp(1, 1.351351f, currentAspectRatio.ReverseLerp(minAspectRatio, maxAspectRatio));

        for (int i = 0; i < shakableObjects.Count; i++)
        {
            // GetComponentsInChildren also returns the stage's own component, so it is skipped
            // here.
            if (shakableObjects[i].gameObject == gameObject)
            {
                continue;
            }
            // Scales in place, so each call compounds on the previous scale.
            shakableObjects[i].transform.localScale *= compensateAmount;
        }
    }
}
