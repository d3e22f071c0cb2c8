/*
 * Runs in edit mode and, every frame, poses the object at a chosen point of one clip, adding the
 * clip to the Animation first if it is missing and adding is allowed, then reports the matching
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class animationTweaker : MonoBehaviour
{
    public Animation _Animation;
    public AnimationClip _AnimationClip;
    public int FrameNumber;
    public bool AutomaticallyAddClip = true;
    [Range(0f, 1f)]
    public float AnimFrame = 1;

    void Update ()
    {
        if (_Animation == null)
            _Animation = GetComponent<Animation>();

        if (_AnimationClip != null && _Animation != null && _Animation[_AnimationClip.name] == null && AutomaticallyAddClip)
        {
            _Animation.AddClip(_AnimationClip, _AnimationClip.name);
        }
        if (_Animation != null && _AnimationClip != null && _Animation[_AnimationClip.name] != null)
        {
            _Animation[_AnimationClip.name].normalizedTime = AnimFrame;
            // Enabling the state with full weight only around Sample applies the pose once without
            // leaving the clip playing.
            _Animation[_AnimationClip.name].enabled = true;
            _Animation[_AnimationClip.name].weight = 1;
            _Animation.Sample();
            _Animation[_AnimationClip.name].enabled = false;

            // With a 2 second clip at 30 fps and AnimFrame 0.5, time is 1, so FrameNumber becomes
            // 30.
            FrameNumber = Mathf.RoundToInt(_Animation[_AnimationClip.name].time * _Animation[_AnimationClip.name].clip.frameRate);
        }
    }
}
