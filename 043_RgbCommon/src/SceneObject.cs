/*
 * Keeps the lighting scene steps of each zone in memory, keyed by the divis attribute, and mirrors
 * them to an XML settings file. InitObj loads the file, GetScenData returns a copy of one zone's
 * steps and remembers that zone, and SetScenData replaces the remembered zone in memory and
 * rewrites its element in the file. All three share one lock, so the remembered zone and the
 * dictionary change together. SetScenData must follow GetScenData, or it writes zone -1.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RgbCommon
{
    /// <summary>
    /// The scenes of the board's zones, kept in the settings XML under
    /// html/scenes/zone[@divis]/scn (attributes mode, color, sp, bri, time). GetScenData picks
    /// the zone that SetScenData then writes.
    /// </summary>
    public class SceneObject
    {
        private readonly object lockObj = new object();
        private string xmlFile = "";
        private int curDivis = -1;
        /// <summary>
        /// Maps a zone number to its ordered steps; only InitObj and SetScenData fill it.
        /// </summary>
        private readonly Dictionary<int, List<ScenesData_v2>> scenes = new Dictionary<int, List<ScenesData_v2>>();

        /// <summary>Reads the scenes of every zone from the file; a missing file or section gives none.</summary>
        public void InitObj(string xmlPath)
        {
            lock (lockObj)
            {
                xmlFile = xmlPath;
                // Cleared before the existence check, so pointing at a missing file leaves no
                // zones from an earlier load.
                scenes.Clear();
                if (!File.Exists(xmlPath))
                    return;
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                XmlNodeList zones = doc.SelectNodes("html/scenes/zone");
                foreach (XmlElement zone in zones)
                {
                    List<ScenesData_v2> steps = new List<ScenesData_v2>();
                    foreach (XmlElement scn in zone.SelectNodes("scn"))
                    {
                        // int.Parse throws on a missing or non-numeric attribute, which ends the
                        // load with the zones read before it already stored.
                        steps.Add(new ScenesData_v2
                        {
                            scnMode = int.Parse(scn.GetAttribute("mode")),
                            scnColor = int.Parse(scn.GetAttribute("color")),
                            scnSpLv = int.Parse(scn.GetAttribute("sp")),
                            scnBriLv = int.Parse(scn.GetAttribute("bri")),
                            scnTime = int.Parse(scn.GetAttribute("time"))
                        });
                    }
                    // A repeated divis value replaces the steps of the earlier zone.
                    scenes[int.Parse(zone.GetAttribute("divis"))] = steps;
                }
            }
        }

        /// <summary>The steps of a zone, or null when it has none.</summary>
        public List<ScenesData_v2> GetScenData(int divis)
        {
            lock (lockObj)
            {
                curDivis = divis;
                List<ScenesData_v2> steps;
                // Returns a copy, so callers can edit the list without touching the stored steps.
                return scenes.TryGetValue(divis, out steps) ? new List<ScenesData_v2>(steps) : null;
            }
        }

        /// <summary>Stores the steps of the zone last read and writes them to the file.</summary>
        public void SetScenData(List<ScenesData_v2> lstScn)
        {
            lock (lockObj)
            {
                scenes[curDivis] = new List<ScenesData_v2>(lstScn);
                XmlDocument doc = new XmlDocument();
                if (File.Exists(xmlFile))
                    doc.Load(xmlFile);
                XmlElement root = doc.DocumentElement;
                if (root == null)
                    root = (XmlElement)doc.AppendChild(doc.CreateElement("html"));
                XmlElement section = (XmlElement)root.SelectSingleNode("scenes");
                if (section == null)
                    section = (XmlElement)root.AppendChild(doc.CreateElement("scenes"));
                // Finds the zone by its divis attribute, e.g. zone[@divis='2'] for zone 2.
                XmlElement zone = (XmlElement)section.SelectSingleNode("zone[@divis='" + curDivis + "']");
                if (zone == null)
                {
                    zone = (XmlElement)section.AppendChild(doc.CreateElement("zone"));
                    zone.SetAttribute("divis", curDivis.ToString());
                }
                // RemoveAll drops the attributes as well as the old scn children, which is why
                // divis is set again below.
                zone.RemoveAll();
                zone.SetAttribute("divis", curDivis.ToString());
                foreach (ScenesData_v2 step in lstScn)
                {
                    XmlElement scn = (XmlElement)zone.AppendChild(doc.CreateElement("scn"));
                    scn.SetAttribute("mode", step.scnMode.ToString());
                    scn.SetAttribute("color", step.scnColor.ToString());
                    scn.SetAttribute("sp", step.scnSpLv.ToString());
                    scn.SetAttribute("bri", step.scnBriLv.ToString());
                    scn.SetAttribute("time", step.scnTime.ToString());
                }
                // The whole document is written back, so the other loaded sections are kept.
                doc.Save(xmlFile);
            }
        }
    }
}
