using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// XML serialization of objects to and from files and strings.
    /// </summary>
    public static class SerializationManager
    {
        /// <summary>
        /// The object as an XML string.
        /// </summary>
        public static string SaveObjectToString(object obj)
        {
            using var writer = new Utf8StringWriter();
            new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            return writer.ToString();
        }

        /// <summary>
        /// Reads an object of the given type from an XML string.
        /// </summary>
        public static object LoadObjectFromString(string text, Type type)
        {
            using var reader = new StringReader(text);
            return new XmlSerializer(type).Deserialize(reader);
        }

        /// <summary>
        /// Writes the object as XML to the file, creating its folder when needed.
        /// </summary>
        public static void SaveObjectToFile(string fileName, object obj)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.WriteAllText(fileName, SaveObjectToString(obj));
        }

        /// <summary>
        /// Reads an object of the given type from an XML file.
        /// </summary>
        public static object LoadObjectFromFile(string fileName, Type type)
        {
            return LoadObjectFromString(File.ReadAllText(fileName), type);
        }

        /// <summary>
        /// Declares UTF-8, the encoding the files are written in.
        /// </summary>
        private sealed class Utf8StringWriter : StringWriter
        {
            public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
        }
    }
}
