/*
 * Describes a monitor model and a command message that travels as JSON text. MonitorCmd writes
 * itself as JSON through ToString and is rebuilt from that text by TryPhase. Both go through
 * JsonFunc, which runs DataContractJsonSerializer over an in-memory stream. TryPhase reports bad
 * input by returning false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace Monitor_Comm_Lib
{
    public class MonitorModel
    {
        public MonitorType Type;
        public string ModelName;
        public List<HotKeyItem> PictureModeList;

        public MonitorModel()
        {
            Type = MonitorType.Unknow;
            ModelName = String.Empty;
            PictureModeList = new List<HotKeyItem>();
        }
    }

    public class MonitorCmd
    {
        public CMD_Order Cmd
        {
            get;set;
        }

        public CMD_Action Action
        {
            get;set;
        }

        public int ItemID
        {
            get;set;
        }

        public int ItemValue
        {
            get;set;
        }

        public string ItemDataOrTemp
        {
            get; set;
        }

        public MonitorCmd()
        {
            Cmd = CMD_Order.UNKNOWN_CMD;
            Action = CMD_Action.UNKNOWN_ACTION;
            ItemID = ItemValue = 0;
            ItemDataOrTemp = String.Empty;
        }

        public override string ToString()
        {
            // MonitorCmd has no DataContract attribute, so its public read/write properties become
            // the JSON members. Enums are written as their numbers, so Set appears as 2.
            return JsonFunc.Serialize(this);
        }

        public static bool TryPhase(string s,out MonitorCmd result)
        {
            bool phase_ok = false;
            result = null;

            // Null, empty or whitespace-only text returns false, with result null, and no parse is
            // attempted.
            if (string.IsNullOrEmpty(s) || String.IsNullOrWhiteSpace(s))
                return phase_ok;

            try
            {
                result = JsonFunc.Deserialize<MonitorCmd>(s);
                phase_ok = true;
            }
            catch
            {
                // Any exception during parsing is absorbed here. result stays null because the
                // assignment never completes when ReadObject throws.
                phase_ok = false;
            }

            return phase_ok;
        }
    }

    public static class JsonFunc
    {
        public static T Deserialize<T>(string json)
        {
            // The text is encoded as UTF-16 bytes, an encoding the JSON reader recognises.
            using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                var serialiser = new DataContractJsonSerializer(typeof(T));
                return (T)serialiser.ReadObject(stream);
            }
        }

        public static string Serialize(object instance)
        {
            using (var stream = new MemoryStream())
            {
                // The runtime type is used, so a derived object keeps its own members. A null
                // instance throws here.
                var serialiser = new DataContractJsonSerializer(instance.GetType());
                serialiser.WriteObject(stream, instance);
                // Rewinding is required. Otherwise ReadToEnd starts after the written JSON and
                // returns an empty string.
                stream.Position = 0;
                using (var sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
