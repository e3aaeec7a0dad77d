namespace Norrano.Xml
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Reads a configuration of type T.
    /// </summary>
    public abstract class GenericConfigurationAccessBase<T>
    {
        /// <summary>
        /// Reads the configuration into <paramref name="pConfiguration"/>; false (and it stays as
        /// it was) when there is none or it cannot be read.
        /// </summary>
        public abstract bool Read(ref T pConfiguration);
    }

    /// <summary>
    /// Reads and writes a configuration of type T kept in a file.
    /// </summary>
    public abstract class GenericConfigurationFile<T> : GenericConfigurationAccessBase<T>
    {
        protected GenericConfigurationFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }

        /// <summary>
        /// Writes the configuration; with <paramref name="bHidden"/> the file gets the hidden
        /// attribute. False when it cannot be written.
        /// </summary>
        public abstract bool Write(T newConfiguration, bool bHidden);
    }

    /// <summary>
    /// A configuration of type T kept as an XML file.
    /// </summary>
    public class GenericConfigurationFileEx<T> : GenericConfigurationFile<T>
    {
        public GenericConfigurationFileEx(string filePath)
            : base(filePath)
        {
        }

        public override bool Read(ref T pConfiguration)
        {
            try
            {
                using (FileStream stream = File.OpenRead(FilePath))
                {
                    pConfiguration = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool Write(T newConfiguration, bool bHidden)
        {
            try
            {
                using (FileStream stream = File.Create(FilePath))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, newConfiguration);
                }
                if (bHidden)
                {
                    File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
