namespace Norrano.IC.Profile
{
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes objects to XML files and reads them back.
    /// </summary>
    public static class ICXmlGenerater
    {
        public static void SerializeObjectToXML<T>(T value, string filePath)
        {
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
        }

        public static T SerializeObjectFromXML<T>(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
