// Stand-in for Lunar Mobile Console's Gesture enum (the library can't be had here): the gesture that opens the console; src only ever picks None.
namespace LunarConsole
{
    public enum Gesture
    {
        None
    }
}
