/*
 * The value types a save entry can hold. The numbers are written to save files, so they must not
 * change.
 */
namespace Assets.Scripts.IxradexFramework.FileSystem
{
    public enum FileManagerTypes
    {
        Int32 = 0,
        Single = 1,
        Boolean = 2,
    }
}
