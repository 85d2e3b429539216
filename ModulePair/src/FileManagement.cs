using System.IO;
using System.Xml.Serialization;

namespace FileManagement
{
    /// <summary>
    /// Reads the part's XML files: the probe store, the device templates and saved user configurations.
    /// </summary>
    public class FileManagement
    {
        public static T ReadFromXmlFile<T>(string FilePath)
        {
            using (StreamReader reader = new StreamReader(FilePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
