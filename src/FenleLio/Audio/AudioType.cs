/*
 * Two playback kinds, Looping as 0 and SingleFire as 1. Resource (-1) asks for a sound of either
 * kind.
 */
namespace FenleLio.Audio
{
    public enum AudioType
    {
        Looping, 
        SingleFire,
        Resource = -1
    }
}
