/*
 * Sound names that code stops or plays by constant; each equals its AudioDataType entry.
 */
namespace FenleLio.Audio
{
    public static class SoundName
    {
        public const string SearchingForOponent = AudioDataType.Menu.SearchingForOponent;
    }
}
