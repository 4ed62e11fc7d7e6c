/*
 * Base of the objects that FileManager saves and loads. Each one turns itself into an ordered
 * list of typed entries and reads itself back from a list with the same layout.
 */
using System.Collections.Generic;

namespace Assets.Scripts.IxradexFramework.FileSystem
{
    public abstract class FileManagedClass
    {
        public abstract List<FileManagerData> ConvertToSaveData();

        public abstract void LoadFromSaveData(List<FileManagerData> datas);
    }
}
