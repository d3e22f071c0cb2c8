/*
 * Supported text languages and text categories, each member given an explicit number so that
 * reordering keeps their values.
 */
namespace FenleLio.TextLocalization
{
    public enum Language
    {
        English = 0,
        Danish = 1,
        German = 2,
        Swedish = 3,
        Dutch = 4
    }
    
    public enum TextType
    {
        // This is the default type value
        None = -1,

        SwipeFighters = 0,
        Hints = 1
    }
}
