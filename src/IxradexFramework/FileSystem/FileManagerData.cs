/*
 * One typed entry of a save file: its type and its value, boxed as int, float or bool to match
 * the type.
 */
namespace Assets.Scripts.IxradexFramework.FileSystem
{
    public class FileManagerData
    {
        public object DataValue { get; }
        public FileManagerTypes DataType { get; }

        public FileManagerData(FileManagerTypes type, object value)
        {
            DataType = type;
            DataValue = value;
        }
    }
}
