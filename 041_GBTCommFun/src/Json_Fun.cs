using System;
using Newtonsoft.Json;

namespace GBT_Comm_Fun
{
    // JSON of the records that the host and the plug-ins exchange and store.
    public static class Json_Fun
    {
        public static string Get_Json_String(object obj, Type type)
        {
            return JsonConvert.SerializeObject(obj, type, null);
        }

        // Gives null when the text is not JSON of that type; callers test for null.
        public static object From_Json_String(string json, Type type)
        {
            try
            {
                return JsonConvert.DeserializeObject(json, type);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
