/*
 * Two playback kinds, Looping as 0 and SingleFire as 1.
 */
namespace FenleLio.Audio
{
    public enum AudioType
    {
        Looping, 
        SingleFire
    }
}
