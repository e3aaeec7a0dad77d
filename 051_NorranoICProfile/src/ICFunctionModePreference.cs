namespace Norrano.IC.Profile
{
    using System.IO;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// One setting of an application (such as its mode) kept in a file of its profile folder:
    /// "mode.xml", or "&lt;name&gt;.xml" / "&lt;name&gt;.json".
    /// </summary>
    /// <typeparam name="T">The setting.</typeparam>
    public class ICFunctionModePreference<T>
    {
        private readonly string m_filePath;
        private readonly ICDataFormats m_dataFormat;

        public ICFunctionModePreference(ICAPPTypes appType) : this(appType, ICDataFormats.Xml, "mode")
        {
        }

        public ICFunctionModePreference(ICAPPTypes appType, ICDataFormats dataFormat, string name)
        {
            m_dataFormat = dataFormat;
            m_filePath = Path.Combine(ICFilePath.ToDirectoryPath(appType, false), name + (dataFormat == ICDataFormats.Json ? ".json" : ".xml"));
        }

        /// <summary>
        /// True when the folder of the file is there or can be made.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                try
                {
                    return Directory.CreateDirectory(Path.GetDirectoryName(m_filePath)).Exists;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the setting into <paramref name="value"/>; without a file it stays as it is.
        /// </summary>
        public void Read(ref T value)
        {
            if (!File.Exists(m_filePath))
            {
                return;
            }

            if (m_dataFormat == ICDataFormats.Json)
            {
                using (FileStream stream = File.OpenRead(m_filePath))
                {
                    value = (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                }
                return;
            }
            value = ICXmlGenerater.SerializeObjectFromXML<T>(m_filePath);
        }

        public void Write(T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_filePath));
            if (m_dataFormat == ICDataFormats.Json)
            {
                using (FileStream stream = File.Create(m_filePath))
                {
                    new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
                }
                return;
            }
            ICXmlGenerater.SerializeObjectToXML(value, m_filePath);
        }
    }
}
