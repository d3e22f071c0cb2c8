// Stand-in for the Unity engine (UnityEngine.Animator, Animation): states and triggers held as values; a state's time runs on the game clock. No controller or clip data exists here, so an Animator state lasts 1 s and no animation events are raised.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float frameRate = 60f;
        [SerializeField] float m_Length = 1f;
        public float length { get { return m_Length; } }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        string state = "";
        float stateNorm, stateTime, m_Speed = 1f;
        bool stopped;
        const float StateLength = 1f;

        float Norm { get { return stopped ? stateNorm : stateNorm + (Time.time - stateTime) * m_Speed / StateLength; } }
        public float speed { get { return m_Speed; } set { stateNorm = Norm; stateTime = Time.time; m_Speed = value; } }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName != state || stopped || !float.IsNegativeInfinity(normalizedTime))
            {
                stateNorm = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
                stateTime = Time.time;
            }
            state = stateName;
            stopped = false;
        }
        // Playback stops: the state holds where it is until the next Play.
        public void Stop() { stateNorm = Norm; stopped = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = Norm, length = StateLength, speed = m_Speed };
        }

        // Without a controller no transition takes the trigger, so it stays set.
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public bool enabled;
        public float weight, time;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
        }
        // Samples the enabled states at their current time: there is no pose to apply here.
        public void Sample() { }
    }
}
