/*
 * Serializes any object to a JSON string with DataContractJsonSerializer, keyed on the object's
 * runtime type, then decodes the written bytes as UTF-8.
 */
namespace LorlaVel;

using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

public class Helper
{
    public static string SerializeObject(object value)
    {
        var stream = new MemoryStream();

        var serializer = new DataContractJsonSerializer(value.GetType());

        serializer.WriteObject(stream, value);

        return Encoding.UTF8.GetString(stream.ToArray());
    }
}
