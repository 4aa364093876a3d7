using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Keeps one [Serializable] object in a file under Application.persistentDataPath. The file name
/// starts with "/" and is appended to the folder as is.
/// </summary>
public static class CacheUtil<T> where T : class
{
    /// <summary>
    /// Returns null when the file does not exist; an unreadable file throws.
    /// </summary>
    public static T Load(string fileName)
    {
        string path = Application.persistentDataPath + fileName;
        if (!File.Exists(path))
        {
            return null;
        }
        using (FileStream stream = File.OpenRead(path))
        {
            return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
        }
    }

    public static void Save(T obj, string fileName)
    {
        using (FileStream stream = File.Create(Application.persistentDataPath + fileName))
        {
            new DataContractSerializer(typeof(T)).WriteObject(stream, obj);
        }
    }
}
