/*
 * Stores one object of type T as XML at FilePath using XmlSerializer and reads it back. Write
 * deletes any existing file and then writes the whole object again. Read replaces the caller's
 * value only when FilePath is non-blank, the file exists and the value passed in is not null;
 * otherwise the caller's object is left untouched. Serializer and IO exceptions are not caught and
 * reach the caller.
 */
#region

using System.IO;
using System.Text;
using System.Xml.Serialization;

#endregion

namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    public class OverclockMbBlaskListSteam<T>
    {
        public OverclockMbBlaskListSteam()
        {
            // An empty path makes Exists false and turns Write and Read into no-ops until a path
            // is set.
            FilePath = string.Empty;
        }

        public string FilePath { get; set; }

        public bool Exists
        {
            get
            {
                bool result = false;

                if (string.IsNullOrEmpty(FilePath) ||
                    string.IsNullOrWhiteSpace(FilePath))
                {
                    return result;
                }

                return File.Exists(FilePath);
            }
        }

        public void Write(T newValue)
        {
            string xmlFilePath = null;

            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
            {
                return;
            }

            xmlFilePath = FilePath;

            // The old file is removed first, so the file on disk holds only the newest serialized
            // object.
            if (File.Exists(xmlFilePath))
            {
                File.Delete(xmlFilePath);
            }

            SerializeObjectToXML(newValue, xmlFilePath);
        }

        public void Read(ref T currentValue)
        {
            string xmlFilePath = null;

            // A null value is never filled from the file, so callers must pass an existing object
            // to receive the file's contents.
            if (currentValue == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
            {
                return;
            }

            xmlFilePath = FilePath;

            if (File.Exists(xmlFilePath) == false)
            {
                return;
            }

            // The object passed in is discarded and replaced by a new deserialized instance.
            currentValue = SerializeObjectFromXML(xmlFilePath);
        }

        private void SerializeObjectToXML(T item, string FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // Passing false for append means the writer replaces the file's content instead of
            // adding to it.
            using (StreamWriter writer = new StreamWriter(FilePath, false))
            {
                serializer.Serialize(writer, item);
                writer.Flush();
            }
        }

        private T SerializeObjectFromXML(string FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            using (FileStream file = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader reader = new StreamReader(file, Encoding.Default))
                {
                    // A file that is not valid XML for T makes Deserialize throw
                    // InvalidOperationException, which is not caught here.
                    T temp = (T)serializer.Deserialize(reader);

                    return temp;
                }
            }
        }
    }
}
