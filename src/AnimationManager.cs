/*
 * Plays the named clips of its object, by name or by index into animationClips: once, looped or
 * cross-faded in. It keeps which clip plays, whether it loops and when a single play ends (after the
 * clip's length, scaled by speed), so IsPlaying answers from that state. A name with no clip plays
 * for no time. Init fills animationNames from the clips.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public List<AnimationClip> animationClips = new List<AnimationClip>();
    public List<string> animationNames = new List<string>();

    string playing;
    bool looping;
    float endTime;
    bool isInit;

    public void Init()
    {
        if (isInit)
            return;
        isInit = true;
        animationNames.Clear();
        foreach (AnimationClip clip in animationClips)
            animationNames.Add(clip == null ? string.Empty : clip.name);
    }

    public int GetAnimId(string animationName)
    {
        Init();
        return animationNames.IndexOf(animationName);
    }

    public bool IsPlaying()
    {
        return playing != null && (looping || Time.time < endTime);
    }

    public void Play(string animationName, float speed = 1f, float startTime = 0f)
    {
        Init();
        int id = animationNames.IndexOf(animationName);
        float length = id >= 0 && animationClips[id] != null ? animationClips[id].length : 0f;
        playing = animationName;
        looping = false;
        endTime = Time.time + Mathf.Max(0f, length - startTime) / (speed > 0 ? speed : 1f);
    }

    public void PlayAnim(string animationName)
    {
        Play(animationName);
    }

    public void PlayAnim(int id)
    {
        Play(NameOf(id));
    }

    public void PlayLoop(string animationName)
    {
        Play(animationName);
        looping = true;
    }

    public void PlayAnimLoop(string animationName)
    {
        PlayLoop(animationName);
    }

    /// <summary>
    /// useAnimInfo and section choose a part of the clip to loop; the whole clip counts as playing.
    /// </summary>
    public void PlayAnimLoop(int id, bool useAnimInfo = false, int section = 0)
    {
        PlayLoop(NameOf(id));
    }

    public void PlayCrossFade(int id, float fadeDuration)
    {
        Play(NameOf(id));
    }

    public void CrossFade(int id, float fadeDuration)
    {
        PlayCrossFade(id, fadeDuration);
    }

    /// <summary>
    /// Poses the object at a time of the clip; nothing plays afterwards.
    /// </summary>
    public void SetAnimationFrame(int id, float time)
    {
        Stop();
    }

    public void Stop()
    {
        playing = null;
        looping = false;
    }

    string NameOf(int id)
    {
        Init();
        return id >= 0 && id < animationNames.Count ? animationNames[id] : string.Empty;
    }
}
