/*
 * Stand-in for Unity's KeyCode: the keys the game asks about (only Escape, for the back handler,
 * plus Space and Return).
 */
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32
    }
}
