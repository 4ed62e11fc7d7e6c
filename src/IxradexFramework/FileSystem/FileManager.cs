/*
 * Saves and loads lists of typed entries in binary files under Application.persistentDataPath.
 * A file holds the entry count, then each entry's type as a byte and its value. Loading checks
 * the file against the layout the caller expects and loads nothing when it is missing, short or
 * different. Callbacks are always called, before Load returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.IxradexFramework.FileSystem
{
    public class FileManager
    {
        public static FileManager System { get; } = new FileManager();

        private FileManager()
        {
        }

        /// <summary>
        /// Writes the entries of every object, one after another, in a single file.
        /// </summary>
        public void Save(string file, List<FileManagedClass> objs)
        {
            List<FileManagerData> datas = new List<FileManagerData>();
            foreach (FileManagedClass obj in objs)
            {
                datas.AddRange(obj.ConvertToSaveData());
            }
            Save(file, datas);
        }

        /// <summary>
        /// Each object gets back the slice of entries its own ConvertToSaveData layout covers.
        /// When the file does not match, no object is touched and onLoaded gets false.
        /// </summary>
        public void Load(string file, List<FileManagedClass> objs, Action<bool> onLoaded)
        {
            List<FileManagerData> layout = new List<FileManagerData>();
            List<int> counts = new List<int>();
            foreach (FileManagedClass obj in objs)
            {
                List<FileManagerData> objLayout = obj.ConvertToSaveData();
                counts.Add(objLayout.Count);
                layout.AddRange(objLayout);
            }

            List<FileManagerData> datas = Read(file, layout);
            if (datas == null)
            {
                onLoaded(false);
                return;
            }

            int start = 0;
            for (int i = 0; i < objs.Count; i++)
            {
                objs[i].LoadFromSaveData(datas.GetRange(start, counts[i]));
                start += counts[i];
            }
            onLoaded(true);
        }

        /// <summary>
        /// Replaces the stored file.
        /// </summary>
        public void Save(string file, List<FileManagerData> datas)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (BinaryWriter writer = new BinaryWriter(File.Create(GetPath(file))))
            {
                writer.Write(datas.Count);
                foreach (FileManagerData data in datas)
                {
                    writer.Write((byte)data.DataType);
                    switch (data.DataType)
                    {
                        case FileManagerTypes.Int32:
                            writer.Write(Convert.ToInt32(data.DataValue));
                            break;
                        case FileManagerTypes.Single:
                            writer.Write(Convert.ToSingle(data.DataValue));
                            break;
                        default:
                            writer.Write(Convert.ToBoolean(data.DataValue));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hands back the entries read from the file, or the layout itself when the file does not
        /// match it.
        /// </summary>
        public void Load(string file, List<FileManagerData> layout, Action<List<FileManagerData>> onLoaded)
        {
            List<FileManagerData> datas = Read(file, layout);
            onLoaded(datas ?? layout);
        }

        public void Delete(string file)
        {
            string path = GetPath(file);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static string GetPath(string file)
        {
            return Path.Combine(Application.persistentDataPath, file);
        }

        /// <summary>
        /// Null when the file is missing, unreadable, short, or holds a different count or
        /// different types than the layout. Values are boxed as int, float and bool.
        /// </summary>
        private static List<FileManagerData> Read(string file, List<FileManagerData> layout)
        {
            string path = GetPath(file);
            if (!File.Exists(path))
            {
                Debug.Log("FileManager: no saved file " + path);
                return null;
            }

            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    int count = reader.ReadInt32();
                    if (count != layout.Count)
                    {
                        Debug.Log("FileManager: " + path + " holds " + count + " entries, expected " + layout.Count);
                        return null;
                    }

                    List<FileManagerData> datas = new List<FileManagerData>(count);
                    for (int i = 0; i < count; i++)
                    {
                        FileManagerTypes type = (FileManagerTypes)reader.ReadByte();
                        if (type != layout[i].DataType)
                        {
                            Debug.Log("FileManager: " + path + " entry " + i + " is " + type + ", expected " + layout[i].DataType);
                            return null;
                        }

                        object value;
                        switch (type)
                        {
                            case FileManagerTypes.Int32:
                                value = reader.ReadInt32();
                                break;
                            case FileManagerTypes.Single:
                                value = reader.ReadSingle();
                                break;
                            case FileManagerTypes.Boolean:
                                value = reader.ReadBoolean();
                                break;
                            default:
                                Debug.Log("FileManager: " + path + " entry " + i + " has unknown type " + type);
                                return null;
                        }
                        datas.Add(new FileManagerData(type, value));
                    }
                    return datas;
                }
            }
            catch (IOException e)
            {
                Debug.Log("FileManager: could not read " + path + ": " + e.Message);
                return null;
            }
        }
    }
}
