using System.IO;
using System.Runtime.Serialization;

/// <summary>
/// Keeps one [Serializable] object in a file under PlatformUtils.GetCachedPath(). The file name
/// starts with "/" and is appended to the folder as is.
/// </summary>
public static class CacheUtil<T> where T : class
{
    /// <summary>
    /// Returns null when the file does not exist; an unreadable file throws.
    /// </summary>
    public static T Load(string fileName)
    {
        string path = PlatformUtils.GetCachedPath() + fileName;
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
        using (FileStream stream = File.Create(PlatformUtils.GetCachedPath() + fileName))
        {
            new DataContractSerializer(typeof(T)).WriteObject(stream, obj);
        }
    }
}
