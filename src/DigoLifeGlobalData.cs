/*
 * Global save record that writes the current file version followed by two random floats. On load
 * it keeps the stored version in FileVersionLoaded and discards the floats, and DrakeLife compares
 * the two versions to decide whether to rewrite the file.
 */
using System.Collections.Generic;
using Assets.Scripts.IxradexFramework.FileSystem;
using IxradexFramework.Helpers;

public class DigoLifeGlobalData : FileManagedClass
{
    public int FileVersionLoaded;
    /// <summary>
    /// Raising this value makes every older stored file be deleted and saved again on the next
    /// load.
    /// </summary>
    public int FileVersion = 18;

    public DigoLifeGlobalData()
    {
    }

    public override List<FileManagerData> ConvertToSaveData()
    {
        List<FileManagerData> datas = new List<FileManagerData>();
        
        datas.Add(new FileManagerData(FileManagerTypes.Int32, FileVersion));

        datas.Add(new FileManagerData(FileManagerTypes.Single, MathHelpers.GetRandomNumber(4.11f, 44.71f)));
        datas.Add(new FileManagerData(FileManagerTypes.Single, MathHelpers.GetRandomNumber(4.11f, 44.71f)));

        return datas;
    }

    public override void LoadFromSaveData(List<FileManagerData> datas)
    {
        int i = 0;
        FileVersionLoaded = (int)datas[i++].DataValue;

        float randomFiller1 = (float)datas[i++].DataValue;
        float randomFiller2 = (float)datas[i++].DataValue;
    }
}
