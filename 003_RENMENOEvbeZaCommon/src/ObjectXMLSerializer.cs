/*
 * Reads and writes one T with XmlSerializer through a file stream that is closed after use. Save
 * creates the folder first and overwrites an existing file.
 */
using System.IO;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Loads and saves an object as an XML file.
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        public static T Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void Save(T value, string path)
        {
            // GetFullPath gives a bare file name a folder part, so there is a directory to create.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
