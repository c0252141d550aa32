/*
 * Turns objects to and from bytes with BinaryFormatter, from a byte array or a file; the file
 * loader reads the whole file and passes the bytes to the array loader.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Helper.Utilities
{
    /// <summary>
    /// Reads and writes data with the .NET binary formatter.
    /// </summary>
    public static class DataManager
    {
        public static void LoadBinaryData<T>(byte[] bytes, out T data)
        {
            using (var stream = new MemoryStream(bytes, false))
            {
                // The cast throws InvalidCastException when the stored object is not a T.
                data = (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        public static void LoadBinaryData<T>(string path, out T data)
        {
            LoadBinaryData(File.ReadAllBytes(path), out data);
        }

        public static void SaveBinaryData<T>(string path, T data)
        {
            using (var stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, data);
            }
        }
    }
}
