/*
 * Holds ten-row timing tables for several lighting effects as shared static arrays, and lets an
 * XML file overwrite four of them at run time: Breathing into PluseTiming, plus Flash, DFlash and
 * Cycle. LoadSpeedValFromXml reads cur_path + "sp.xml" and selects the sp elements under one named
 * section. It parses their integer attributes and writes them row by row, starting at row 0.
 * Because the tables are static and mutable, every reader sees the values left by the last full or
 * partial load, and tables not covered by the XML keep their built-in defaults.
 */
using System;
using System.IO;
using System.Xml;
namespace EltaLix
{
    public class Ani_Time_Table_Class
    {
        /// <summary>
        /// Each table has ten rows, and in the built-in values the delays shrink from row 0 to row
        /// 9. PluseTiming rows hold two delays, filled from the wtBase0 and wtBase1 attributes.
        /// </summary>
        public static int[,] PluseTiming = new int[,] { { 1600, 1600 }, { 1400, 1400 }, { 1200, 1200 }, { 1000, 1000 }, { 900, 900 }, { 800, 800 }, { 700, 700 }, { 600, 600 }, { 500, 500 }, { 400, 400 } };
        public static int[,] FlashTiming = new int[,] { { 200, 300, 800 }, { 180, 270, 720 }, { 160, 240, 640 }, { 140, 210, 560 }, { 120, 180, 480 }, { 100, 150, 400 }, { 90, 135, 360 }, { 80, 120, 320 }, { 70, 105, 280 }, { 60, 90, 240 } };
        public static int[,] DFlashTiming = new int[,] { { 200, 300, 8000 }, { 180, 270, 720 }, { 160, 240, 640 }, { 140, 210, 560 }, { 120, 180, 480 }, { 100, 150, 400 }, { 90, 135, 360 }, { 80, 120, 320 }, { 70, 105, 280 }, { 60, 90, 240 } };
        public static int[] CycleTiming = new int[] { 1000, 900, 800, 700, 600, 500, 400, 300, 200, 100 };
        public static int[] WaveTiming = new int[] { 300, 250, 205, 165, 130, 100, 75, 55, 40, 30 };
        public static int[] StarSlideTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        /// <summary>
        /// In the two-column tables the second value grows as the first shrinks, from row 0 {150,
        /// 1} to row 9 {10, 11}.
        /// </summary>
        public static int[,] MeteorTiming = new int[,] { { 150, 1 }, { 130, 1 }, { 110, 1 }, { 90, 2 }, { 70, 3 }, { 50, 4 }, { 35, 6 }, { 20, 8 }, { 15, 10 }, { 10, 11 } };
        public static int[] ShakingTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] ExplodeTiming = new int[] { 1800, 1600, 1400, 1200, 1000, 800, 700, 600, 500, 400 };
        public static int[] RecoverTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[,] DoubleMeteorTiming = new int[,] { { 150, 2 }, { 130, 2 }, { 110, 3 }, { 90, 3 }, { 70, 3 }, { 50, 4 }, { 35, 10 }, { 20, 10 }, { 15, 10 }, { 10, 11 } };
        public static int[] ColorStackTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] ColorRainTiming = new int[] { 140, 125, 110, 95, 80, 70, 60, 50, 40, 30 };
        /// <summary>
        /// Returns 1 when the file loaded and every selected node was processed, and 0 when the
        /// file is missing or any exception occurs. Node_Select names the child of the html root to
        /// read: "X" selects html/X/Breathing/sp, html/X/Flash/sp and so on. A 0 result does not
        /// undo rows already written before the failure.
        /// </summary>
        static public uint LoadSpeedValFromXml(string Node_Select, string cur_path)
        {

            uint ret_val = 1;
            int index;
            String m_path = "sp.xml";
            XmlDocument xml = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the file
            // refers to.
            xml.XmlResolver = null;
            // Insert at 0 prepends cur_path without adding a separator, so cur_path must already
            // end with one: "dir\" gives "dir\sp.xml", while "dir" gives "dirsp.xml".
            m_path = m_path.Insert(0, cur_path);
            if (!File.Exists(m_path))
            {
                return 0;
            }
            try
            {
                xml.Load(m_path);
                XmlNodeList connectionNodes;
                //加载 ColorBreath
                connectionNodes = xml.SelectNodes("html/"+Node_Select + "/Breathing/sp");
                index = 0;
                // The row index advances only for nodes whose attributes all parse. A node with a
                // non-numeric value is skipped, and the next valid node takes its row. Rows past
                // the last valid node keep their previous values.
                foreach(XmlNode xn in connectionNodes)
                {
                    string tmp;
                    int wtBase0_t = 0;
                    int wtBase1_t = 0;
                    // A missing attribute makes the indexer return null, and reading Value then
                    // throws, which the catch turns into a 0 result.
                    tmp = xn.Attributes["wtBase0"].Value;
                    bool result1 = int.TryParse(tmp, out wtBase0_t);
                    tmp = xn.Attributes["wtBase1"].Value;
                    bool result2 = int.TryParse(tmp, out wtBase1_t);
                    if ((result1) && (result2))
                    {
                        // More than ten valid nodes push index past the last row, which throws
                        // IndexOutOfRangeException and ends the whole load with 0.
                        PluseTiming[index, 0] = wtBase0_t;
                        PluseTiming[index, 1] = wtBase1_t;
                        index++;
                    }
                }
                //加载 Flash
                connectionNodes = xml.SelectNodes("html/" + Node_Select + "/Flash/sp");
                index = 0;
                foreach (XmlNode xn in connectionNodes)
                {
                    string tmp;
                    int wtBase0_t = 0;
                    int wtBase1_t = 0;
                    int wtBase2_t = 0;
                    tmp = xn.Attributes["wtBase0"].Value;
                    bool result1 = int.TryParse(tmp, out wtBase0_t);
                    tmp = xn.Attributes["wtBase1"].Value;
                    bool result2 = int.TryParse(tmp, out wtBase1_t);
                    tmp = xn.Attributes["wtBase2"].Value;
                    bool result3 = int.TryParse(tmp, out wtBase2_t);
                    if ((result1)&& (result2) && (result3))
                    {
                        FlashTiming[index, 0] = wtBase0_t;
                        FlashTiming[index, 1] = wtBase1_t;
                        FlashTiming[index, 2] = wtBase2_t;
                        index++;
                    }
                }
                //加载 DFlash
                connectionNodes = xml.SelectNodes("html/" + Node_Select + "/DFlash/sp");
                index = 0;
                foreach (XmlNode xn in connectionNodes)
                {
                    string tmp;
                    int wtBase0_t = 0;
                    int wtBase1_t = 0;
                    int wtBase2_t = 0;
                    tmp = xn.Attributes["wtBase0"].Value;
                    bool result1 = int.TryParse(tmp, out wtBase0_t);
                    tmp = xn.Attributes["wtBase1"].Value;
                    bool result2 = int.TryParse(tmp, out wtBase1_t);
                    tmp = xn.Attributes["wtBase2"].Value;
                    bool result3 = int.TryParse(tmp, out wtBase2_t);
                    if ((result1) && (result2) && (result3))
                    {
                        DFlashTiming[index, 0] = wtBase0_t;
                        DFlashTiming[index, 1] = wtBase1_t;
                        DFlashTiming[index, 2] = wtBase2_t;
                        index++;
                    }
                }
                //加载 Cycle
                connectionNodes = xml.SelectNodes("html/" + Node_Select + "/Cycle/sp");
                index = 0;
                foreach (XmlNode xn in connectionNodes)
                {
                    int wtBase0 = 0;
                    // Cycle reads only wtBase0, filling the one-dimensional CycleTiming.
                    if(int.TryParse(xn.Attributes["wtBase0"].Value, out wtBase0))
                    {
                        CycleTiming[index] = wtBase0;
                        index++;
                    }
                }

            }
            catch (Exception)
            {
                return 0;
            }

            return ret_val;
        }
    }
}
