/*
 * Thin wrappers over XMLSerializer<T>. The file overloads open a FileStream (Create truncates an
 * existing file; Open throws if the file is missing) and close it afterwards. The stream overloads
 * leave the stream open and its position to the caller.
 */
using System.IO;

namespace Universal
{
    /// <summary>
    /// Saves and loads objects as XML files and streams through the program's XMLSerializer.
    /// </summary>
    public static class ObjectXmlSerializer<T> where T : class, new()
    {
        public static void Save(T aObject, string aFileName)
        {
            using (FileStream fs = new FileStream(aFileName, FileMode.Create, FileAccess.Write))
                XMLSerializer<T>.Serialize(aObject, fs);
        }

        public static void Save(T aObject, Stream aStream)
        {
            XMLSerializer<T>.Serialize(aObject, aStream);
        }

        public static T Load(string aFileName)
        {
            using (FileStream fs = new FileStream(aFileName, FileMode.Open, FileAccess.Read))
                return XMLSerializer<T>.DeSerialize(fs);
        }

        public static T Load(Stream aStream)
        {
            return XMLSerializer<T>.DeSerialize(aStream);
        }
    }
}
