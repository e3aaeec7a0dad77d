using System;
using System.Collections.Generic;
using System.IO;

namespace Norrano.DeviceDriver
{
    public static class Driver_Fun
    {
        /// <summary>
        /// Reads one table of the driver database: a CSV file whose first line names the columns.
        /// Each further line becomes a row keyed by those names; blank lines are skipped.
        /// </summary>
        public static List<Dictionary<string, string>> Get_Driver_info(string szFilePath)
        {
            List<Dictionary<string, string>> lstRows = new List<Dictionary<string, string>>();
            string[] szColumns = null;
            foreach (string szLine in File.ReadAllLines(szFilePath))
            {
                if (szLine.Trim().Length == 0)
                    continue;
                string[] szCells = szLine.Split(',');
                if (szColumns == null)
                {
                    szColumns = szCells;
                    continue;
                }
                Dictionary<string, string> dicRow = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < szColumns.Length; i++)
                    dicRow[szColumns[i].Trim()] = i < szCells.Length ? szCells[i].Trim() : string.Empty;
                lstRows.Add(dicRow);
            }
            return lstRows;
        }
    }
}
