// Stand-in for the Unity engine (UnityEngine.Audio): mixer groups are named assets the sources point at.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
