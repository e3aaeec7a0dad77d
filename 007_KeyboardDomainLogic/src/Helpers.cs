/*
 * Keeps lighting profiles, key-matrix profiles and macros in XML files in the working directory,
 * and moves saved values between those files and FusionLightService. Every public call opens its
 * file afresh through Load, finds entries by their ID attribute, reads or edits them through Field
 * and SetField, and saves the whole document again; no document is kept between calls. Loading a
 * profile splits each field at '|' into a keyboard half and a light-bar half and passes each half
 * to the light service. Import reads the first Profile entry of a file written by export. Listing
 * fills FusionController's shared collections.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Management;
using System.Xml;
using KeyboardModel;

namespace KeyboardDomainLogic
{
    /// <summary>
    /// The XML stores of the current directory, all with the root Company and one element per entry with an
    /// ID attribute: lighting profiles (ProfileData.xml: Name, Type, Color, Brightness, Speed, Direction, Data,
    /// Created, Selected), key-matrix profiles (ProfileMatrixData.xml, made from the embedded template: Name,
    /// Data, Created, Selected, Direction) and macros (MacroDB.xml: Name, Mode, Data). A lighting profile keeps
    /// the values of the pages (0-100 brightness and speed); where keyboard and light bar are saved together,
    /// each field holds "keyboard|lightbar".
    /// </summary>
    public static class Helpers
    {
        internal const string ProfileFile = "ProfileData.xml";
        internal const string MatrixFile = "ProfileMatrixData.xml";
        internal const string MacroFile = "MacroDB.xml";
        private const int MaxProfiles = 10;
        private static readonly string[] ProfileFields = { "Name", "Type", "Color", "Brightness", "Speed", "Direction", "Data", "Created", "Selected" };
        private static readonly string[] MatrixFields = { "Name", "Data", "Created", "Selected", "Direction" };

        /// <summary>
        /// The stamp is fixed-width with the most significant part first, so LastSelected can order
        /// two stamps by plain ordinal string comparison.
        /// </summary>
        private static string Now() { return DateTime.Now.ToString("yyyyMMddHHmmss"); }

        private static XmlDocument Load(string file)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // An existing file is read as it stands; only a missing file gets a starting document,
            // and nothing reaches disk until a caller saves.
            if (File.Exists(file))
            {
                xmlDoc.Load(file);
            }
            else if (file == MatrixFile)
            {
                // The matrix store starts from the embedded template named
                // "KeyboardDomainLogic.Dlls." plus the file name, so its first entries come from
                // there.
                using (Stream template = typeof(Helpers).Assembly.GetManifestResourceStream("KeyboardDomainLogic.Dlls." + file))
                {
                    xmlDoc.Load(template);
                }
            }
            else
            {
                // Any other missing store starts as an empty Company root.
                xmlDoc.AppendChild(xmlDoc.CreateElement("Company"));
            }
            return xmlDoc;
        }

        private static XmlElement Find(XmlDocument xmlDoc, string id)
        {
            // Scans only the direct children of the root and returns the first element whose ID
            // attribute equals id, or null. IDs are compared as text, so "01" does not match "1".
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement element && element.GetAttribute("ID") == id) return element;
            }
            return null;
        }

        /// <summary>
        /// A null entry and a missing child both give an empty string, so callers treat absent and
        /// empty fields alike.
        /// </summary>
        private static string Field(XmlElement entry, string name) { return entry?[name]?.InnerText ?? string.Empty; }

        private static void SetField(XmlElement entry, string name, string value)
        {
            // A missing child is created and appended at the end of the entry, so fields keep the
            // order in which they were first set.
            XmlElement field = entry[name] ?? (XmlElement)entry.AppendChild(entry.OwnerDocument.CreateElement(name));
            field.InnerText = value;
        }

        /// <summary>Appends an entry with the next free ID (the highest ID plus one) and returns it.</summary>
        private static XmlElement Add(XmlDocument xmlDoc, string name, string[] fields)
        {
            // Only IDs that parse as integers count. An empty root gives ID 1, and IDs 1, 2 and 5
            // give 6, so a deleted ID comes back only if it was the highest.
            int id = 0;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement element && int.TryParse(element.GetAttribute("ID"), out int n)) id = Math.Max(id, n);
            }
            // Entries are always named Profile, whatever the store.
            XmlElement entry = (XmlElement)xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Profile"));
            entry.SetAttribute("ID", (id + 1).ToString());
            // Every listed field is first created empty, so each entry holds the full field set in
            // array order before the name and the stamps are filled in.
            foreach (string field in fields) SetField(entry, field, string.Empty);
            SetField(entry, "Name", name);
            SetField(entry, "Created", Now());
            SetField(entry, "Selected", Now());
            return entry;
        }

        private static void Delete(string file, string id)
        {
            // A missing file stays missing; otherwise the file is rewritten even when no entry has
            // this ID.
            if (!File.Exists(file)) return;
            XmlDocument xmlDoc = Load(file);
            XmlElement entry = Find(xmlDoc, id);
            entry?.ParentNode.RemoveChild(entry);
            xmlDoc.Save(file);
        }

        private static void Rename(string file, string id, string name)
        {
            // As in Delete, an unknown ID still rewrites the file unchanged.
            if (!File.Exists(file)) return;
            XmlDocument xmlDoc = Load(file);
            XmlElement entry = Find(xmlDoc, id);
            if (entry != null) SetField(entry, "Name", name);
            xmlDoc.Save(file);
        }

        /// <summary>Fills a list with the entries (Id, Name) in file order and returns the profile cap.</summary>
        private static int Setup(string file, ObservableCollection<HotkeyMacroDateTime> list)
        {
            // The list is cleared first, so a missing file leaves it empty.
            list.Clear();
            if (File.Exists(file))
            {
                foreach (XmlNode node in Load(file).DocumentElement.ChildNodes)
                {
                    if (node is XmlElement entry) list.Add(new HotkeyMacroDateTime { Id = entry.GetAttribute("ID"), Title = Field(entry, "Name") });
                }
            }
            // The result is the fixed cap, not the number of entries just listed.
            return MaxProfiles;
        }

        /// <summary>The ID of the entry selected last: the latest Selected stamp, else the stamp in fallback.</summary>
        private static string LastSelected(string file, Func<XmlElement, string> fallback)
        {
            string lastId = string.Empty;
            string lastStamp = string.Empty;
            // A missing file or an empty store gives an empty ID.
            if (!File.Exists(file)) return lastId;
            foreach (XmlNode node in Load(file).DocumentElement.ChildNodes)
            {
                if (!(node is XmlElement entry)) continue;
                string stamp = Field(entry, "Selected");
                // The fallback runs only for an entry whose Selected field is empty or missing.
                if (stamp == string.Empty) stamp = fallback(entry);
                // The first entry is always taken, then any later entry with a strictly greater
                // stamp. Equal stamps keep the earlier entry in file order, and an empty stamp
                // loses to any non-empty one.
                if (lastId == string.Empty || string.CompareOrdinal(stamp, lastStamp) > 0)
                {
                    lastId = entry.GetAttribute("ID");
                    lastStamp = stamp;
                }
            }
            return lastId;
        }

        // ---- lighting profiles ----

        public static string WriteProfileXml(string name)
        {
            XmlDocument xmlDoc = Load(ProfileFile);
            // The new entry gets the next free ID, the name and the two stamps, with all other
            // fields empty. The returned ID is what SaveProfile later looks up.
            string id = Add(xmlDoc, name, ProfileFields).GetAttribute("ID");
            xmlDoc.Save(ProfileFile);
            return id;
        }

        public static int setupProfileData() { return Setup(ProfileFile, FusionController._Profiles); }

        /// <summary>Without a Selected stamp, the fifth '|' field of Data holds it (see UpdateProfileSelectedDateXml).</summary>
        public static string setupProfileData_GetLastSelected_Id()
        {
            return LastSelected(ProfileFile, entry =>
            {
                // Only a Data value with exactly five '|'-separated parts supplies a stamp:
                // "a|b|c|d|x" gives "x". Any other shape gives an empty string, which LastSelected
                // ranks below every real stamp.
                string[] data = Field(entry, "Data").Split('|');
                return data.Length == 5 ? data[4] : string.Empty;
            });
        }

        public static void DeleteProfileXml(string id) { Delete(ProfileFile, id); }
        public static void UpdateProfileName(string id, string name) { Rename(ProfileFile, id, name); }

        private static void SaveProfile(int id, string type, string color, string brightness, string speed, string direction, string data)
        {
            XmlDocument xmlDoc = Load(ProfileFile);
            XmlElement entry = Find(xmlDoc, id.ToString());
            // An unknown ID saves nothing, and while the file is missing every ID is unknown.
            if (entry == null)
            {
                return;
            }
            SetField(entry, "Type", type);
            SetField(entry, "Color", color);
            SetField(entry, "Brightness", brightness);
            SetField(entry, "Speed", speed);
            SetField(entry, "Direction", direction);
            SetField(entry, "Data", data);
            xmlDoc.Save(ProfileFile);
        }

        public static void saveCurrentProfileLightEffect(string type, int color, byte brightness, byte speed, byte direction, int id)
        {
            // Data is cleared, so a plain keyboard profile holds no zone colours.
            SaveProfile(id, type, color.ToString(), brightness.ToString(), speed.ToString(), direction.ToString(), string.Empty);
        }

        public static void saveCurrentProfileLightEffectZoneRgb(string type, int color, byte brightness, byte speed, byte direction, int id)
        {
            // Data takes the three zones' colours as read back from the keyboard at save time.
            SaveProfile(id, type, color.ToString(), brightness.ToString(), speed.ToString(), direction.ToString(), GetZoneRgbColorsSettingGen2());
        }

        /// <summary>First-generation zone keyboards keep the same fields as the others.</summary>
        public static void saveCurrentProfileLightEffectZoneRgb_G1_Brightness(string type, int color, byte brightness, byte speed, byte direction, int id)
        {
            saveCurrentProfileLightEffectZoneRgb(type, color, brightness, speed, direction, id);
        }

        public static void saveCurrentProfileLightEffect_ZoneRgbLightbar(string type, string color, string brightness, string speed, string direction, string zoneColors, int id)
        {
            SaveProfile(id, type, color, brightness, speed, direction, zoneColors);
        }

        public static void saveCurrentProfileLightEffect_KbLightbar_Peripherals(string type, string color, string brightness, string speed, string direction, string data, int id)
        {
            SaveProfile(id, type, color, brightness, speed, direction, data);
        }

        /// <summary>"r,g,b|r,g,b|r,g,b" of the left, centre and right zone, as the keyboard reports them.</summary>
        public static string GetZoneRgbColorsSettingGen2()
        {
            string[] zones = new string[3];
            for (int i = 0; i < 3; i++)
            {
                // Each pass queries its zone before reading values 3, 4 and 5, so that call must
                // come first. The zones are taken as Left, Left + 1 and Left + 2.
                FusionLightService.GetZoneColor((int)FusionLightService.ZoneRgb.Left + i);
                zones[i] = FusionLightService.GetZoneRgbValue(3) + "," + FusionLightService.GetZoneRgbValue(4) + "," + FusionLightService.GetZoneRgbValue(5);
            }
            return string.Join("|", zones);
        }

        /// <summary>The keyboard half and the light-bar half of a field; the light-bar half is empty when none was saved.</summary>
        private static string[] Halves(XmlElement entry, string name)
        {
            string[] part = Field(entry, name).Split('|');
            // A field without '|' is all keyboard: "3|2" gives "3" and "2", while "3" gives "3"
            // and "". Anything after a second '|' is dropped.
            return new[] { part[0], part.Length > 1 ? part[1] : string.Empty };
        }

        /// <summary>
        /// Anything that is not an integer, including empty text, becomes 0.
        /// </summary>
        private static int Number(string text) { return int.TryParse(text, out int n) ? n : 0; }

        /// <summary>An effect saved as its code or its name.</summary>
        private static int EffectCode<T>(string text) where T : struct
        {
            // Numeric text is taken as the code itself. Otherwise the name is matched
            // case-insensitively against the members of T, and an unknown or empty name gives 1.
            if (int.TryParse(text, out int n)) return n;
            return Enum.TryParse(text, true, out T effect) ? Convert.ToInt32(effect) : 1;
        }

        private static XmlElement ProfileEntry(string file, string id)
        {
            // Null when the file or the ID is missing; the apply methods then return false.
            return File.Exists(file) ? Find(Load(file), id) : null;
        }

        /// <summary>Makes the keyboard half of a profile the keyboard's settings; false when there is none.</summary>
        private static bool ApplyKeyboard(XmlElement entry, bool zoneRgb)
        {
            // Only the whole Type field must be non-empty. A field such as "|2" passes, and its
            // empty keyboard half becomes effect 1 through EffectCode.
            if (entry == null || Field(entry, "Type") == string.Empty) return false;
            string type = Halves(entry, "Type")[0];
            if (zoneRgb)
            {
                FusionLightService.myLightTypeZoneRgb = (FusionLightEffectZoneRgb)EffectCode<FusionLightEffectZoneRgb>(type);
            }
            else
            {
                FusionLightService.myLightType = (FusionLightEffect)EffectCode<FusionLightEffect>(type);
            }
            // The effect is set first, then colour, brightness and speed as numbers, then
            // Direction as text, all from the keyboard half.
            FusionLightService.UpdateLightColor(Number(Halves(entry, "Color")[0]));
            FusionLightService.UpdateLightBrightness(Number(Halves(entry, "Brightness")[0]));
            FusionLightService.UpdateLightSpeed(Number(Halves(entry, "Speed")[0]));
            FusionLightService.UpdateLightDirection(Halves(entry, "Direction")[0]);
            return true;
        }

        /// <summary>Makes the light-bar half of a profile the light bar's settings; false when there is none.</summary>
        private static bool ApplyLightbar(XmlElement entry, bool peripherals)
        {
            // Only the light-bar half of Type decides. The other halves go in as numbers, 0 where
            // missing, and peripherals is passed through unchanged.
            if (entry == null || Halves(entry, "Type")[1] == string.Empty) return false;
            FusionLightService.SetLightbarSettings(EffectCode<FusionLightbarEffect>(Halves(entry, "Type")[1]), peripherals,
                Number(Halves(entry, "Color")[1]), Number(Halves(entry, "Brightness")[1]),
                Number(Halves(entry, "Speed")[1]), Number(Halves(entry, "Direction")[1]));
            return true;
        }

        /// <summary>
        /// The load methods ignore the result; a missing profile makes no service call and leaves
        /// the current settings as they are.
        /// </summary>
        public static void LoadProfileLightEffect(int id) { ApplyKeyboard(ProfileEntry(ProfileFile, id.ToString()), false); }
        public static void LoadProfileLightEffectZoneRgb(int id) { ApplyKeyboard(ProfileEntry(ProfileFile, id.ToString()), true); }
        public static void LoadProfileLightEffectZoneRgb_Gen1_Brightness(int id) { LoadProfileLightEffectZoneRgb(id); }

        public static void LoadProfileLightEffect_KbLightbar(int id)
        {
            XmlElement entry = ProfileEntry(ProfileFile, id.ToString());
            // Each half is applied on its own, so a profile without a light-bar half still sets
            // the keyboard.
            ApplyKeyboard(entry, false);
            ApplyLightbar(entry, false);
        }

        public static void LoadProfileLightEffectZoneRgb_KbLightbar(int id)
        {
            XmlElement entry = ProfileEntry(ProfileFile, id.ToString());
            ApplyKeyboard(entry, true);
            ApplyLightbar(entry, false);
        }

        public static void LoadProfileLightEffectZoneRgb_KbLightbar_Peripherals(int id)
        {
            XmlElement entry = ProfileEntry(ProfileFile, id.ToString());
            ApplyKeyboard(entry, true);
            ApplyLightbar(entry, true);
        }

        // ---- export and import of one profile to a file the user picks ----

        private static void Export(string path, string type, string color, string brightness, string speed, string direction, string data)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateElement("Company"));
            // A fresh document always gives the single entry ID 1, named after the file without
            // its folder or extension.
            XmlElement entry = Add(xmlDoc, Path.GetFileNameWithoutExtension(path), ProfileFields);
            SetField(entry, "Type", type);
            SetField(entry, "Color", color);
            SetField(entry, "Brightness", brightness);
            SetField(entry, "Speed", speed);
            SetField(entry, "Direction", direction);
            SetField(entry, "Data", data);
            xmlDoc.Save(path);
        }

        private static XmlElement Imported(string path)
        {
            if (!File.Exists(path)) return null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            // Only the first Profile child of the root is read; a file without one gives null,
            // which the apply methods reject.
            return xmlDoc.DocumentElement["Profile"];
        }

        public static void ExportProfileXml(string path, string type, int color, byte brightness, byte speed, byte direction, string data)
        {
            // Numbers are written as decimal text, the same form SaveProfile stores, so an
            // exported file reads back through ApplyKeyboard.
            Export(path, type, color.ToString(), brightness.ToString(), speed.ToString(), direction.ToString(), data);
        }

        public static void ExportProfileXml_Kb_Lightbar(string path, string type, string color, string brightness, string speed, string direction, string data)
        {
            Export(path, type, color, brightness, speed, direction, data);
        }

        public static bool ImportProfileLightEffect(string path) { return ApplyKeyboard(Imported(path), false); }
        public static bool ImportProfileLightEffectZoneRgb(string path) { return ApplyKeyboard(Imported(path), true); }
        public static bool ImportProfileLightEffectZoneRgb_Gen2(string path) { return ApplyKeyboard(Imported(path), true); }

        /// <summary>True only when the file holds both a keyboard and a light-bar half.</summary>
        public static bool ImportProfileLightEffectZoneRgb_Gen2_Lightbar_sync(string path)
        {
            XmlElement entry = Imported(path);
            // The single & runs both applies even when the first one fails, so a half that exists
            // is still applied while the result is false.
            return ApplyKeyboard(entry, true) & ApplyLightbar(entry, false);
        }

        public static bool ImportProfileLightEffect_Kb_Lightbar(string path)
        {
            XmlElement entry = Imported(path);
            return ApplyKeyboard(entry, false) & ApplyLightbar(entry, false);
        }

        // ---- key-matrix profiles ----

        /// <summary>
        /// Returns the ID of a new key-matrix profile with this name: the first entry without Data, or else a
        /// new one. The first use creates ProfileMatrixData.xml from the embedded template.
        /// </summary>
        public static string FindNewAddProfileMatrixXml(string name)
        {
            // A slot with empty Data is reused before a new ID is made; a reused slot gets only
            // the new name and keeps its other fields.
            XmlDocument xmlDoc = Load(MatrixFile);
            XmlElement entry = null;
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement element && Field(element, "Data") == string.Empty)
                {
                    entry = element;
                    SetField(entry, "Name", name);
                    break;
                }
            }
            // The file is saved in both cases, holding either the reused slot's name or the new
            // entry.
            entry = entry ?? Add(xmlDoc, name, MatrixFields);
            xmlDoc.Save(MatrixFile);
            return entry.GetAttribute("ID");
        }

        public static int setupProfileMatrixData() { return Setup(MatrixFile, FusionController._ProfilesMatrix); }
        /// <summary>
        /// Matrix entries without a Selected stamp fall back to their Direction field as the stamp.
        /// </summary>
        public static string setupProfileMatrixData_GetLastSelected_Id() { return LastSelected(MatrixFile, entry => Field(entry, "Direction")); }
        public static void DeleteProfileMatrixXml(string id) { Delete(MatrixFile, id); }
        public static void UpdateProfileMatrixName(string id, string name) { Rename(MatrixFile, id, name); }

        public static void ExportProfileMatrixXml(string path, string matrix)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateElement("Company"));
            // As with lighting exports, the single entry is ID 1 and is named after the file; only
            // Data is filled beyond the name and the stamps.
            SetField(Add(xmlDoc, Path.GetFileNameWithoutExtension(path), MatrixFields), "Data", matrix);
            xmlDoc.Save(path);
        }

        /// <summary>Adds the matrix of an exported file as a new key-matrix profile and returns its ID.</summary>
        public static string ImportProfileMatrix(string path)
        {
            XmlElement imported = Imported(path);
            // A missing file returns an empty ID and adds nothing.
            if (imported == null) return string.Empty;
            // This call writes only the name into the slot; the ID, the matrix and the name are
            // then passed to FusionController.SetKeyMatrixProfileXml.
            string id = FindNewAddProfileMatrixXml(Field(imported, "Name"));
            FusionController.SetKeyMatrixProfileXml(id, Field(imported, "Data"), Field(imported, "Name"));
            return id;
        }

        // ---- macros ----

        private static XmlElement Macro(int id)
        {
            // The returned element belongs to a document loaded for this call only, so a change to
            // it lasts only if its OwnerDocument is saved, as DeleteSelectedMacro does.
            if (!File.Exists(MacroFile)) return null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(MacroFile);
            // Only children named Macro count, and the first one with a matching ID wins.
            foreach (XmlElement macro in xmlDoc.DocumentElement.SelectNodes("Macro"))
            {
                if (macro.GetAttribute("ID") == id.ToString()) return macro;
            }
            return null;
        }

        /// <summary>The macro's content as hex digits, in the form the firmware slot is compared with.</summary>
        public static string LoadMacroDetailsFromXml(int id) { return Field(Macro(id), "Data").ToUpper(); }

        /// <summary>The macro's play mode, the type its key-matrix entries get.</summary>
        public static string LoadModeFromXml(int id) { return Field(Macro(id), "Mode"); }

        public static void DeleteSelectedMacro(string id)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text; a missing file or ID
            // does nothing and leaves the file untouched.
            XmlElement macro = Macro(Convert.ToInt32(id));
            if (macro == null) return;
            XmlDocument xmlDoc = macro.OwnerDocument;
            macro.ParentNode.RemoveChild(macro);
            xmlDoc.Save(MacroFile);
        }

        /// <summary>The computer's model name.</summary>
        public static string GetModelName()
        {
            // This is a WMI query: the first result's Model is returned trimmed, and an empty
            // result set gives an empty string.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Model FROM Win32_ComputerSystem"))
            {
                foreach (ManagementBaseObject system in searcher.Get())
                {
                    return Convert.ToString(system["Model"]).Trim();
                }
            }
            return string.Empty;
        }
    }
}
