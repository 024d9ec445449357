/*
 * Writes any object to a file as JSON text and reads it back as a requested type, using
 * Newtonsoft's default serializer settings.
 */
using System.IO;
using Newtonsoft.Json;
namespace Serialization
{
    public static class BinarySerializer
    {
        /// <summary>
        /// FileMode.Create replaces an existing file, so each call overwrites the earlier data.
        /// </summary>
        public static void Serialize(string path, object data)
        {
            using FileStream dataFile = new FileStream(path, FileMode.Create);
            using StreamWriter writer = new StreamWriter(dataFile);
            JsonSerializer.CreateDefault().Serialize(writer, data);
        }

        public static T Deserialize<T>(string path)
        {
            using FileStream dataFile = new FileStream(path, FileMode.Open);
            using StreamReader reader = new StreamReader(dataFile);
            return (T)JsonSerializer.CreateDefault().Deserialize(reader, typeof(T));
        }
    }
}
