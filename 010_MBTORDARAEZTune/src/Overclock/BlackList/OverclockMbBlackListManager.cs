/*
 * Loads a per-user XML blacklist of hardware name keywords once and answers which overclocking
 * functions must be disabled for a motherboard model and, optionally, a CPU name. A lazily created
 * shared instance reads the file in its constructor. Analysis picks the Intel or AMD list from the
 * detected CPU vendor. It then takes the flags of the first item whose device type matches and
 * whose keywords occur in the name. The static CreateTestFile overloads build sample lists and
 * write them to the same path through the generic XML stream class.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;

using Norrano.Processor;

#endregion

namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    internal class OverclockMbBlackListManager
    {
        /// <summary>
        /// Name of the blacklist file, combined with the workspace directory by GetXmlFilePath.
        /// </summary>
        public const string TXT_FILE_NAME = "etoc.xbl";

        /// <summary>
        /// Created on first access of Instance and reused for the rest of the process; the creation
        /// is not guarded by a lock.
        /// </summary>
        private static OverclockMbBlackListManager m_instance;

        // 檢查UI功能是否應禁用 - 資料結構區
        private OverclockMbBlackList m_blackList = null;

        /// <summary>
        /// The empty list is created before reading, so when the file is absent, lookups still find
        /// an empty list and report no disabled functions. Any exception thrown while deserializing
        /// an existing file propagates out of Instance.
        /// </summary>
        public OverclockMbBlackListManager()
        {
            // 在讀取xml檔之前，先把必要的資料結構宣告出來，若沒有讀取到xml檔，可確保不會爆炸。
            m_blackList = new OverclockMbBlackList();

            // 取得補償文字檔儲存在user的路徑
            string filePath = GetXmlFilePath();
            // Recorded before the read, so it holds the path even when no file exists there.
            FilePath = filePath;

            // read xml file to data structure
            ReadXmlFile(filePath, ref m_blackList);
        }

        public static OverclockMbBlackListManager Instance
        {
            get
            {
                // The file is read only on this first construction; later edits to the file are
                // not seen by the running instance.
                return m_instance ?? (m_instance = new OverclockMbBlackListManager());
            }
        }

        /// <summary>
        /// Writes the sample blacklist to the default path, replacing any existing file; the
        /// in-memory list of Instance is not reloaded.
        /// </summary>
        public static void CreateTestFile()
        {
            string tempErrorText = string.Empty;

            string filePath = GetXmlFilePath();
            CreateTestFile(filePath);
        }

        public static string GetXmlFilePath()
        {
            // 取得補償文字檔儲存在user的路徑
            string tempErrorText = string.Empty;

            string tempXmlFilePath = string.Empty;
            // The full path is the workspace directory plus TXT_FILE_NAME, and both the
            // constructor and the parameterless CreateTestFile use it.
            tempXmlFilePath = Path.Combine(EZTuneWorkspace.GetDirectory(), TXT_FILE_NAME);
            return tempXmlFilePath;
        }

        // 產生，虛擬的，補償文字檔，可以透過XmlSerializer轉成XML格式
        public static void CreateTestFile(string xmlFilePath)
        {
            // A blank path returns without writing anything.
            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return;
            }

            OverclockMbBlackList dummyBlackList = null;

            // 建立，虛擬的，AMD platform的黑名單
            List<OverclockDisableItem> dummyAmdList = null;
            dummyBlackList = new OverclockMbBlackList();

            dummyAmdList = new List<OverclockDisableItem>();
            // GenerateAmdBlackList clears the list first, then adds only the items that pass
            // GenerateBlackList's checks.
            OverclockMbBlackListManager.GenerateAmdBlackList(ref dummyAmdList);
            foreach (var item in dummyAmdList)
            {
                dummyBlackList.AmdPlatform.Add(item);
            }

            // 建立，虛擬的，Intel platform的黑名單
            List<OverclockDisableItem> dummyIntelList = null;

            dummyIntelList = new List<OverclockDisableItem>();
            OverclockMbBlackListManager.GenerateIntelBlackList(ref dummyIntelList);
            foreach (var item in dummyIntelList)
            {
                dummyBlackList.IntelPlatform.Add(item);
            }

            // 把黑名單的實例，存成XML檔
            CreateTestFile(xmlFilePath, dummyBlackList);
        }

        /// <summary>
        /// Returns silently on a null list or a blank path; otherwise the file at the path is
        /// deleted and rewritten by the stream class.
        /// </summary>
        public static void CreateTestFile(string xmlFilePath, OverclockMbBlackList blackList)
        {
            if (blackList == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return;
            }

            var serialization = new OverclockMbBlaskListSteam<OverclockMbBlackList>();
            serialization.FilePath = xmlFilePath;
            serialization.Write(blackList);
        }

        public string FilePath { get; private set; }

        public OverclockMbBlackList BlackList
        {
            get
            {
                return m_blackList;
            }
        }

        #region 統整層

        /// <summary>
        /// 檢查主機板級的黑名單
        /// </summary>
        /// <param name="mbModelName">不連動HST丟出來的主機板型號</param>
        /// <param name="disableFuntions">如果在黑名單內，會禁用哪些功能。</param>
        public void Analyze(string mbModelName, out OverclockDisableFunctions disableFuntions)
        {
            // These initial values are overwritten by GetManuature; the out parameter starts as
            // None so every early return reports nothing disabled.
            ProcessorVendors cpuVendor = ProcessorVendors.INTEL;
            uint family = 0;
            OverclockCheckDeviceTypes checkDeviceType = OverclockCheckDeviceTypes.None;

            disableFuntions = OverclockDisableFunctions.None;

            // A blank model name yields None without reading the CPU vendor.
            if (string.IsNullOrEmpty(mbModelName) || string.IsNullOrWhiteSpace(mbModelName))
            {
                return;
            }

            ProcessorInterpretor.GetManuature(out cpuVendor, out family);
            checkDeviceType = OverclockCheckDeviceTypes.Motherboard;
            // Only items of the motherboard device type are compared here, so items of other
            // device types never match through this overload.
            AnalyzeByPlatform(cpuVendor, checkDeviceType, mbModelName, out disableFuntions);
        }

        /// <summary>
        /// 檢查完整主機版級硬體設備資訊的黑名單
        /// </summary>
        /// <param name="mbDeviceInfo">主機版等級的硬體設備資訊</param>
        /// <param name="disableFuntions">如果在黑名單內，會禁用哪些功能。</param>
        public void Analyze(OverclockMbDeviceInfo mbDeviceInfo, out OverclockDisableFunctions disableFuntions)
        {
            ProcessorVendors cpuVendor = ProcessorVendors.INTEL;
            uint family = 0;
            OverclockCheckDeviceTypes checkDeviceType = OverclockCheckDeviceTypes.None;
            OverclockDisableFunctions fromMbModel = OverclockDisableFunctions.None;
            OverclockDisableFunctions fromCpuModel = OverclockDisableFunctions.None;

            disableFuntions = OverclockDisableFunctions.None;

            if (mbDeviceInfo == null)
            {
                return;
            }

            // Both Model and CPUName must be non-blank; if either is missing, the result is None,
            // even when the other name would match.
            if (!CheckValid(mbDeviceInfo))
            {
                return;
            }

            // 先找 CPU Vendor
            ProcessorInterpretor.GetManuature(out cpuVendor, out family);

            // 看主機版名稱，有沒有在主機板黑名單裡
            checkDeviceType = OverclockCheckDeviceTypes.Motherboard;
            // The vendor read once above selects the same platform list for both lookups.
            AnalyzeByPlatform(cpuVendor, checkDeviceType, mbDeviceInfo.Model, out fromMbModel);

            // 看CPU名稱，有沒有在主機板黑名單裡
            checkDeviceType = OverclockCheckDeviceTypes.CPU;
            // The CPU name is checked only against items of the CPU device type in that same
            // platform list.
            AnalyzeByPlatform(cpuVendor, checkDeviceType, mbDeviceInfo.CPUName, out fromCpuModel);

            if (fromMbModel == OverclockDisableFunctions.None &&
                fromCpuModel == OverclockDisableFunctions.None)
            {
                // 這張主機板和指定的CPU，沒有黑名單的需求
                return;
            }

            // The two results are merged bitwise, for example CPURatio from the motherboard and
            // CPUBclk from the CPU give CPUBclk | CPURatio.
            disableFuntions = fromMbModel | fromCpuModel;
        }

        #region 虛擬設定黑名單

        /// <summary>
        /// Amd
        /// </summary>
        /// <param name="dummyBlackList"></param>
        private static void GenerateAmdBlackList(ref List<OverclockDisableItem> dummyBlackList)
        {
            OverclockDisableItem item1 = null;
            OverclockDisableItem item2 = null;
            // Each AMD sample item disables only the CPU ratio.
            OverclockDisableFunctions amdBlackListDefaultFlags = OverclockDisableFunctions.CPURatio;
            List<string> amdBlackListDefaultKeywords = null;

            if (dummyBlackList == null)
            {
                return;
            }

            // Clearing lets a caller reuse a list without piling up duplicate items.
            if (dummyBlackList.Count > 0)
            {
                dummyBlackList.Clear();
            }

            // 建立，虛擬的，AMD platform的黑名單項目
            int i1 = 1;
            amdBlackListDefaultKeywords = new List<string>();
            amdBlackListDefaultKeywords.Add("A620");
            amdBlackListDefaultKeywords.Add("A520");
            // The device type is given as a raw integer cast, so which enum member it selects
            // depends on the enum's numbering.
            GenerateBlackList((OverclockCheckDeviceTypes)i1,
                              amdBlackListDefaultFlags,
                              amdBlackListDefaultKeywords,
                              out item1);

            // GenerateBlackList leaves the item null when the type, the flags or the keywords are
            // empty, so only real items are added.
            if (item1 != null)
            {
                dummyBlackList.Add(item1);
            }

            // 建立，虛擬的，AMD platform的黑名單項目
            int i2 = 2;
            amdBlackListDefaultKeywords = new List<string>();
            amdBlackListDefaultKeywords.Add("3D");
            GenerateBlackList((OverclockCheckDeviceTypes)i2,
                              amdBlackListDefaultFlags,
                              amdBlackListDefaultKeywords,
                              out item2);
            if (item2 != null)
            {
                dummyBlackList.Add(item2);
            }
        }

        /// <summary>
        /// Intel
        /// </summary>
        /// <param name="dummyBlackList"></param>
        private static void GenerateIntelBlackList(ref List<OverclockDisableItem> dummyBlackList)
        {
            OverclockDisableItem item1 = null;
            // The Intel sample item disables both the base clock and the CPU ratio.
            OverclockDisableFunctions intelBlackListDefaultFlags = OverclockDisableFunctions.CPUBclk | OverclockDisableFunctions.CPURatio;
            List<string> intelBlackListDefaultKeywords = null;

            if (dummyBlackList == null)
            {
                return;
            }

            // As on the AMD side, existing entries are dropped so only the generated item remains.
            if (dummyBlackList.Count > 0)
            {
                dummyBlackList.Clear();
            }

            // 建立，虛擬的，Intel platform的黑名單項目
            int i1 = 1;
            intelBlackListDefaultKeywords = new List<string>();
            intelBlackListDefaultKeywords.Add("Z690");
            intelBlackListDefaultKeywords.Add("B760");
            intelBlackListDefaultKeywords.Add("H610");
            intelBlackListDefaultKeywords.Add("B660");
            GenerateBlackList((OverclockCheckDeviceTypes)i1,
                              intelBlackListDefaultFlags,
                              intelBlackListDefaultKeywords,
                              out item1);

            if (item1 != null)
            {
                dummyBlackList.Add(item1);
            }
        }

        /// <summary>
        /// 生產混用項目
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="disableFunctionFlags"></param>
        /// <param name="keywordText"></param>
        /// <param name="disableItem"></param>
        private static void GenerateBlackList(OverclockCheckDeviceTypes deviceType,
                                              OverclockDisableFunctions disableFunctionFlags,
                                              List<string> keywordText,
                                              out OverclockDisableItem disableItem)
        {
            // Null signals a rejected combination; callers test for it before adding.
            disableItem = null;

            if (deviceType == OverclockCheckDeviceTypes.None)
            {
                return;
            }

            if (disableFunctionFlags == OverclockDisableFunctions.None)
            {
                return;
            }

            // An empty keyword list would never match anything, so no item is made for it.
            if (keywordText.Count == 0)
            {
                return;
            }

            disableItem = new OverclockDisableItem();
            disableItem.DeviceType = deviceType;
            disableItem.Flags = disableFunctionFlags;
            // Keywords are copied into the item's own collection rather than sharing the caller's
            // list.
            foreach (var item in keywordText)
            {
                disableItem.Keywords.Add(item);
            }
        }

        #endregion 虛擬設定黑名單

        /// <summary>
        /// 依平台分析
        /// </summary>
        /// <param name="cpuVendor"></param>
        /// <param name="targetDeviceType"></param>
        /// <param name="targetDeviceName"></param>
        /// <param name="disableFuntions"></param>
        private void AnalyzeByPlatform(ProcessorVendors cpuVendor,
                                       OverclockCheckDeviceTypes targetDeviceType,
                                       string targetDeviceName,
                                       out OverclockDisableFunctions disableFuntions)
        {
            List<OverclockDisableItem> targetBlackList = null;

            // None is the answer for every early exit, including an unknown vendor or an empty
            // platform list.
            disableFuntions = OverclockDisableFunctions.None;

            // 檢查輸入是否有意義
            if (targetDeviceType == OverclockCheckDeviceTypes.None)
            {
                return;
            }

            if (string.IsNullOrEmpty(targetDeviceName) || string.IsNullOrWhiteSpace(targetDeviceName))
            {
                return;
            }

            // The reader can replace the list with whatever the deserializer returns, so the list
            // is tested before use.
            if (BlackList == null)
            {
                return;
            }

            // 依平台取得黑名單
            switch (cpuVendor)
            {
                case ProcessorVendors.INTEL:
                    targetBlackList = BlackList.IntelPlatform;
                    break;

                case ProcessorVendors.AMD:
                    targetBlackList = BlackList.AmdPlatform;
                    break;

                // Vendors other than Intel and AMD leave the list null, so the method returns None
                // below.
                default:
                    break;
            }

            // 若合法黑名單清單不存在，則跳開
            if (targetBlackList == null || targetBlackList.Count == 0)
            {
                return;
            }

            // 比對現在的平台是否符合
            foreach (var blackItem in targetBlackList)
            {
                // The first matching item in file order wins, and its flags replace rather than
                // merge with those of later matches. For example, the name "ROG STRIX Z690-A" on
                // Intel matches the sample item and yields CPUBclk | CPURatio.
                if (blackItem.DeviceType == targetDeviceType &&
                    CheckFoundKeyword(targetDeviceName, blackItem.Keywords))
                {
                    // 在黑名單內，停止checkouc
                    disableFuntions = blackItem.Flags;
                    break;
                }
            }
        }

        /// <summary>
        /// 主機版級檢查 - Intel
        /// </summary>
        /// <param name="mbModelName">不連動HST丟出來的主機板型號</param>
        /// <param name="disableFuntions">如果在黑名單內，會禁用哪些功能。</param>
        private void AnalyzeIntelPlatform(string mbModelName, out OverclockDisableFunctions disableFuntions)
        {
            // Does the same lookup as AnalyzeByPlatform with the vendor fixed to Intel and the
            // type fixed to motherboard, but without a null check on BlackList.
            disableFuntions = OverclockDisableFunctions.None;
            if (string.IsNullOrEmpty(mbModelName) || string.IsNullOrWhiteSpace(mbModelName))
            {
                return;
            }

            if (BlackList.IntelPlatform.Count == 0)
            {
                return;
            }

            foreach (var blackItem in BlackList.IntelPlatform)
            {
                if (blackItem.DeviceType == OverclockCheckDeviceTypes.Motherboard &&
                    CheckFoundKeyword(mbModelName, blackItem.Keywords))
                {
                    // 在黑名單內，停止checkouc
                    disableFuntions = blackItem.Flags;
                    break;
                }
            }
        }

        /// <summary>
        /// 主機版級檢查 - Amd
        /// </summary>
        /// <param name="mbModelName">不連動HST丟出來的主機板型號</param>
        /// <param name="disableFuntions">如果在黑名單內，會禁用哪些功能。</param>
        private void AnalyzeAmdPlatform(string mbModelName, out OverclockDisableFunctions disableFuntions)
        {
            // The AMD counterpart of AnalyzeIntelPlatform, with the same first-match rule and the
            // same missing null check on BlackList.
            disableFuntions = OverclockDisableFunctions.None;
            if (string.IsNullOrEmpty(mbModelName) || string.IsNullOrWhiteSpace(mbModelName))
            {
                return;
            }

            if (BlackList.AmdPlatform.Count == 0)
            {
                return;
            }

            foreach (var blackItem in BlackList.AmdPlatform)
            {
                if (blackItem.DeviceType == OverclockCheckDeviceTypes.Motherboard &&
                    CheckFoundKeyword(mbModelName, blackItem.Keywords))
                {
                    // 在黑名單內，停止checkouc
                    disableFuntions = blackItem.Flags;
                    break;
                }
            }
        }

        /// <summary>
        /// 檢查，文字中是否找到符合關鍵字
        /// </summary>
        /// <param name="mbModelName">模組文字</param>
        /// <param name="keywordText">關鍵字文字</param>
        /// <returns></returns>
        private bool CheckFoundKeyword(string mbModelName, List<string> keywordText)
        {
            bool result = false;

            if (string.IsNullOrEmpty(mbModelName) || string.IsNullOrWhiteSpace(mbModelName))
            {
                return result;
            }

            if (keywordText == null || keywordText.Count == 0)
            {
                return result;
            }

            foreach (var keyword in keywordText)
            {
                // The match is a case-insensitive substring search, so "z690" is found in "ROG
                // STRIX Z690-A". An empty keyword matches any name because IndexOf returns 0 for
                // it.
                if (mbModelName.IndexOf(keyword, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    // 在黑名單內，停止checkouc
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 檢查「黑名單分析」所需要的硬體的資訊，是不是都有拿到
        /// </summary>
        /// <param name="mbDeviceInfo"></param>
        /// <returns></returns>
        private bool CheckValid(OverclockMbDeviceInfo mbDeviceInfo)
        {
            // Both names are needed because the full Analyze looks up the motherboard and the CPU
            // separately.
            bool result = false;

            if (mbDeviceInfo == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(mbDeviceInfo.Model) || string.IsNullOrWhiteSpace(mbDeviceInfo.Model))
            {
                return result;
            }

            if (string.IsNullOrEmpty(mbDeviceInfo.CPUName) || string.IsNullOrWhiteSpace(mbDeviceInfo.CPUName))
            {
                return result;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// read xml file to data structure
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="blackList"></param>
        private void ReadXmlFile(string xmlFilePath, ref OverclockMbBlackList blackList)
        {
            // The ref parameter lets the reader replace m_blackList with the deserialized object.
            // When the file does not exist, the empty list created by the constructor stays in
            // place.
            if (blackList == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return;
            }

            var serialization = new OverclockMbBlaskListSteam<OverclockMbBlackList>();
            serialization.FilePath = xmlFilePath;
            // Exceptions from a malformed file are not caught here and reach the constructor.
            serialization.Read(ref blackList);
        }

        #endregion

    }
}
