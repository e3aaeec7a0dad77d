/*
 * Answers storage requests that arrive as JSON commands. Get_SetCapability parses the command and
 * sends UI_BACKGROUND_100 to RetrieveCapability, for drive information or SMART data, and
 * UI_BACKGROUND_200 to UpdateCapability, for secure erase or a firmware write. Both handlers
 * create the description object before doing any work, so the caller gets one back even on
 * failure. Each handler then adds a serialized completion-arguments entry to its Ext_Desp,
 * carrying any exception. All requests share one ICDiskDriveCoordination list that only an
 * information request refreshes, so an information request must run before SMART, erase or
 * firmware requests can find a drive by physical address.
 */
using Norrano.ComputerSystemHardware.Storage;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Win32.FileSystem;
using Norrano.IC.Data;
using Norrano.IC.Data.Storage;
using GBT_Comm_Fun;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Norrano.IC.Storage
{
    public class ICDiskDriveDetector : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// Backs the Instance property; the public constructor can still create further instances,
        /// each with its own drive list.
        /// </summary>
        static ICDiskDriveDetector m_instance;
        #region IGBT_UWP_Capability_interface Declaration
        public event GBT_Capability_Event_delegate Capability_Event;
        #endregion

        /// <summary>
        /// Written into Support_Flag of the description built by UpdateCapability;
        /// VAL_RETRIEVE_CAPABILITY_KEY plays that role for RetrieveCapability.
        /// </summary>
        const Capability_Keys VAL_DEFAULT_CAPABILITY_KEY = (Capability_Keys)0x01;
        const Capability_Keys VAL_RETRIEVE_CAPABILITY_KEY = (Capability_Keys)0x0800;

        /// <summary>
        /// The drive list shared by every request on this instance; it is filled only by
        /// RetrieveInformation through Find.
        /// </summary>
        private ICDiskDriveCoordination m_diskDriveManager;

        public ICDiskDriveDetector()
        {
            // FeatureSelection goes into every completion-arguments object this class builds.
            this.FeatureSelection = ICFeatureTypes.StorageSelection;
            m_diskDriveManager = new ICDiskDriveCoordination();

            // This is the only assignment of Support_Flag in the class, so IsSupport returns true.
            this.Support_Flag = 1;
        }

        public static ICDiskDriveDetector Instance
        {
            get
            {
                // Created on first access, then reused.
                return m_instance ?? (m_instance = new ICDiskDriveDetector());
            }
        }

        #region IGBT_UWP_Capability_interface Declaration
        public int Support_Flag { get; private set; }

        public bool IsSupport()
        {
            bool bIsSupport = false;
            int tempFlag = 1;
            bIsSupport = (Support_Flag == tempFlag);
            return bIsSupport;
        }

        /// <summary>
        /// Returns false with retDesc still null when the command does not parse, or when its UI_ID
        /// is neither UI_BACKGROUND_100 nor UI_BACKGROUND_200.
        /// </summary>
        public bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc)
        {
            bool bSuccess = false;
            UI_Args_Class UIArgs;
            UI_Ids stepId = UI_Ids.UI_BACKGROUND_100;

            int rawStepId = -1;
            string strAsyncCompletedEventArgs = string.Empty;
            string strUiArgsExtArgs = string.Empty;
            ICAsyncCompletedEventArgs apiAsyncCompletedEventArgs = null;

            retDesc = null;

            try
            {
                UIArgs = Json_Fun.From_Json_String(Command, typeof(UI_Args_Class)) as UI_Args_Class;
                // A null parse result is raised as an exception so that it goes through the same
                // catch path as a parse failure.
                if (UIArgs == null) throw new ArgumentNullException();

                stepId = (UI_Ids)UIArgs.UI_ID;
                // The raw int is kept for error reporting; it is still -1 if parsing failed before
                // this point.
                rawStepId = UIArgs.UI_ID;

                switch (stepId)
                {
                    case UI_Ids.UI_BACKGROUND_100:
                        {
                            bSuccess = RetrieveCapability(UIArgs, out retDesc);
                            break;
                        }
                    case UI_Ids.UI_BACKGROUND_200:
                        {
                            bSuccess = UpdateCapability(UIArgs, out retDesc);
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc);

                // An out parameter writes straight to this variable, so retDesc is non-null here
                // only if a handler assigned its description before an exception escaped it. Only
                // then is there an object to attach the error to.
                if (null != retDesc && null == apiAsyncCompletedEventArgs)
                {
                    apiAsyncCompletedEventArgs = new ICAsyncCompletedEventArgs(rawStepId, this.FeatureSelection, exc, null);
                    strAsyncCompletedEventArgs = Json_Fun.Get_Json_String(apiAsyncCompletedEventArgs, typeof(ICAsyncCompletedEventArgs));
                    retDesc.Ext_Desp.Add(ICGeneralStringValue.EVENT_ARGUMENTS, strAsyncCompletedEventArgs);
                }

                bSuccess = false;
            }

            return bSuccess;
        }
        #endregion

        /// <summary>
        /// With bCheckModelName false, any detected drive counts; with it true, only a model
        /// containing "NORRANO" or "KINGSTON" counts, compared case-sensitively.
        /// </summary>
        public static bool IsDiskDriveExist(bool bCheckModelName = false)
        {
            bool bExist = false;
            List<DiskDriveInfo> detDiskDrives = null;
            int tempIndex = 0;

            // The timing only feeds the debug log line below.
            Stopwatch stopWatcher = Stopwatch.StartNew();

            detDiskDrives = new List<DiskDriveInfo>();
            // Scans through DiskDriveFinder, separately from m_diskDriveManager, so this call
            // neither reads nor changes the list that the other requests rely on.
            DiskDriveFinder.Instance.Find(ref detDiskDrives);

            string strLog = string.Format("Find {0} Hard Disk is spent {1}ms.", detDiskDrives.Count, stopWatcher.ElapsedMilliseconds);
            Debug.WriteLine(strLog);

            if (detDiskDrives.Count == 0) return bExist;

            if (bCheckModelName)
            {
                foreach (DiskDriveInfo oneDisk in detDiskDrives)
                {
                    // Each model is tested for the first name and then the second; the loop stops
                    // at the first drive that matches either.
                    tempIndex = oneDisk.Model.IndexOf("NORRANO", StringComparison.InvariantCulture);
                    bExist = (tempIndex >= 0);
                    if (bExist)
                    {
                        break;
                    }

                    tempIndex = oneDisk.Model.IndexOf("KINGSTON", StringComparison.InvariantCulture);
                    bExist = (tempIndex >= 0);
                    if (bExist)
                    {
                        break;
                    }
                }
            }
            else
            {
                // No model check is asked for, and at least one drive was found.
                bExist = true;
            }

            return bExist;
        }

        #region IGBT_UWP_Capability_interface Declaration
        public ICFeatureTypes FeatureSelection { get; private set; }

        /// <summary>
        /// The description is created before the try, so the out value is set on every path,
        /// including the early return and the catch.
        /// </summary>
        private bool RetrieveCapability(UI_Args_Class uiArgument, out Device_Capability_Desp libProcedureStatus)
        {
            bool bSuccess = false;
            string strOutputParameter = string.Empty;
            string strDestinationJson = string.Empty;
            ICAsyncCompletedEventArgs apiAsyncCompletedEventArgs = null;
            string strAsyncCompletedEventArgs = string.Empty;
            bool bHasException = false;
            string strInputParameter = string.Empty;
            ICStorageComboInputArgs tempComboInputArgs = null;
            ICStorageTargetTypes tempTargetSelection = ICStorageTargetTypes.None;

            libProcedureStatus = ICGenericDataConverter.CreateDeviceDescription(Category_ID_Enum.HID_STORAGE,
                                                                                ICStorageStringValue.TXT_DEVICE_DESCRIPTION,
                                                                                0,
                                                                                VAL_RETRIEVE_CAPABILITY_KEY);
            try
            {
                strInputParameter = ICStorageStringValue.ExtractInputParameterToString(uiArgument.Ext_Args);
                tempComboInputArgs = (ICStorageComboInputArgs)Json_Fun.From_Json_String(strInputParameter, typeof(ICStorageComboInputArgs));
                // Returning here still runs the finally, which adds completion arguments with no
                // exception, and the method returns false.
                if (null == tempComboInputArgs) return bSuccess;
                tempTargetSelection = tempComboInputArgs.FunctionSelection;

                // An unrecognised FunctionSelection leaves strDestinationJson empty, and the check
                // below turns that into an error entry.
                switch (tempTargetSelection)
                {
                    case ICStorageTargetTypes.InformationInterface:
                        RetrieveInformation(tempComboInputArgs, out strDestinationJson);
                        break;
                    case ICStorageTargetTypes.SmartInterface:
                        RetrieveSMART(tempComboInputArgs, out strDestinationJson);
                        break;
                    // Advanced SMART requests use the same reader as plain SMART requests.
                    case ICStorageTargetTypes.AdvancedSmartInterface:
                        RetrieveSMART(tempComboInputArgs, out strDestinationJson);
                        break;
                }

                strOutputParameter = ICStorageStringValue.ToOutputParameterString(tempTargetSelection);
                if (string.IsNullOrEmpty(strOutputParameter) || string.IsNullOrWhiteSpace(strOutputParameter)) throw new InvalidOperationException();
                // RetrieveSMART returns an empty string when the address is -1 or the drive is not
                // in the current list, so those cases also end in the catch.
                if (string.IsNullOrEmpty(strDestinationJson) || string.IsNullOrWhiteSpace(strDestinationJson)) throw new InvalidOperationException();

                // The result JSON is stored under a key derived from the target selection.
                libProcedureStatus.Ext_Desp.Add(strOutputParameter, strDestinationJson);
                bSuccess = true;

            }
            catch (Exception e)
            {
                bHasException = true;
                // The completion arguments carry the exception and the requested UI_ID, so the
                // caller can see which step failed.
                apiAsyncCompletedEventArgs = new ICAsyncCompletedEventArgs(uiArgument.UI_ID, this.FeatureSelection, e, null);
                strAsyncCompletedEventArgs = Json_Fun.Get_Json_String(apiAsyncCompletedEventArgs, typeof(ICAsyncCompletedEventArgs));
                libProcedureStatus.Ext_Desp.Add(ICGeneralStringValue.EVENT_ARGUMENTS, strAsyncCompletedEventArgs);

                bSuccess = false;
            }
            finally
            {
                // bHasException stops EVENT_ARGUMENTS from being added a second time after the
                // catch has already added it; Dictionary.Add throws on a duplicate key.
                if (!bHasException)
                {
                    apiAsyncCompletedEventArgs = new ICAsyncCompletedEventArgs(uiArgument.UI_ID, this.FeatureSelection, null, null);
                    strAsyncCompletedEventArgs = Json_Fun.Get_Json_String(apiAsyncCompletedEventArgs, typeof(ICAsyncCompletedEventArgs));
                    libProcedureStatus.Ext_Desp.Add(ICGeneralStringValue.EVENT_ARGUMENTS, strAsyncCompletedEventArgs);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Unlike RetrieveCapability, this adds no result payload. bSuccess comes straight from the
        /// erase or firmware call, and Ext_Desp receives only the completion arguments.
        /// </summary>
        private bool UpdateCapability(UI_Args_Class uiArgument, out Device_Capability_Desp libProcedureStatus)
        {
            bool bSuccess = false;
            string strOutputParameter = string.Empty;
            string strDestinationJson = string.Empty;
            ICAsyncCompletedEventArgs apiAsyncCompletedEventArgs = null;
            string strAsyncCompletedEventArgs = string.Empty;
            bool bHasException = false;
            string strInputParameter = string.Empty;
            ICStorageComboInputArgs tempComboInputArgs = null;
            ICStorageTargetTypes tempTargetSelection = ICStorageTargetTypes.None;

            libProcedureStatus = ICGenericDataConverter.CreateDeviceDescription(Category_ID_Enum.HID_STORAGE,
                                                                                ICStorageStringValue.TXT_DEVICE_DESCRIPTION,
                                                                                0,
                                                                                VAL_DEFAULT_CAPABILITY_KEY);
            try
            {
                strInputParameter = ICStorageStringValue.ExtractInputParameterToString(uiArgument.Ext_Args);
                tempComboInputArgs = (ICStorageComboInputArgs)Json_Fun.From_Json_String(strInputParameter, typeof(ICStorageComboInputArgs));
                if (null == tempComboInputArgs) return bSuccess;
                tempTargetSelection = tempComboInputArgs.FunctionSelection;

                // Any other selection falls through with bSuccess still false and with completion
                // arguments that carry no exception.
                switch (tempTargetSelection)
                {
                    case ICStorageTargetTypes.EraseProcess:
                        bSuccess = ExecuteSecureErase(tempComboInputArgs);
                        break;
                    case ICStorageTargetTypes.UpdateFirmware:
                        bSuccess = ExecuteUpdateFirmware(tempComboInputArgs);
                        break;
                }

            }
            catch (Exception e)
            {
                // bSuccess stays false here because the operation never returned a value.
                bHasException = true;
                apiAsyncCompletedEventArgs = new ICAsyncCompletedEventArgs(uiArgument.UI_ID, this.FeatureSelection, e, null);
                strAsyncCompletedEventArgs = Json_Fun.Get_Json_String(apiAsyncCompletedEventArgs, typeof(ICAsyncCompletedEventArgs));
                libProcedureStatus.Ext_Desp.Add(ICGeneralStringValue.EVENT_ARGUMENTS, strAsyncCompletedEventArgs);
            }
            finally
            {
                if (!bHasException)
                {
                    apiAsyncCompletedEventArgs = new ICAsyncCompletedEventArgs(uiArgument.UI_ID, this.FeatureSelection, null, null);
                    strAsyncCompletedEventArgs = Json_Fun.Get_Json_String(apiAsyncCompletedEventArgs, typeof(ICAsyncCompletedEventArgs));
                    libProcedureStatus.Ext_Desp.Add(ICGeneralStringValue.EVENT_ARGUMENTS, strAsyncCompletedEventArgs);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Rescans the drives and converts each one into an ICStorageDiskDriveInfo. It then adds
        /// each drive's controller feature names and logical drives, and serializes the whole
        /// report.
        /// </summary>
        private void RetrieveInformation(ICStorageComboInputArgs sourceArgs, out string destinationJsonText)
        {
            ICStorageOverallInfo overallInfo = null;
            List<GenericDiskDrive> detailInfos = null;
            List<ICStorageDiskDriveInfo> storeageInfos = null;
            List<string> supportedControllerFeature = null;
            List<string> supportedLogicalDrives = null;
            int detectedCount = 0;

            destinationJsonText = string.Empty;
            if (m_diskDriveManager == null) throw new NotSupportedException();

            overallInfo = new ICStorageOverallInfo();

            // Find clears and refills the shared list, so later SMART, erase and firmware requests
            // see the drives from this scan.
            detectedCount = m_diskDriveManager.Find();
            detailInfos = m_diskDriveManager.Items;

            // With no drives, storeageInfos stays null, but the loop below does not run either,
            // and the report is serialized with Infos as constructed.
            if (detectedCount > 0)
            {
                storeageInfos = overallInfo.Infos;
                // CopyTo fills overallInfo.Infos in place and in source order, so storeageInfos[i]
                // matches detailInfos[i] in the loop below.
                StorageDataConverter.CopyTo(detailInfos, ref storeageInfos);
            }

            // The same two lists are passed by reference for every drive, and all of their entries
            // are copied into that drive's entry each time.
            supportedLogicalDrives = new List<string>();
            supportedControllerFeature = new List<string>();

            for (int i = 0; i < detectedCount; i++)
            {
                Norrano.ComputerSystemHardware.Storage.Controllers.StorageDataConverter.ParseEnableFeature(detailInfos[i].IdentifyDeviceData, ref supportedControllerFeature);
                for (int j = 0; j < supportedControllerFeature.Count; j++) storeageInfos[i].IdentifyDeviceData.ControllerFunction.SupportFeatures.Add(supportedControllerFeature[j]);

                // GetLogicalDrives fills the list it receives by reference.
                detailInfos[i].GetLogicalDrives(ref supportedLogicalDrives);
                for (int j = 0; j < supportedLogicalDrives.Count; j++) storeageInfos[i].DriveLetter.Drive.Add(supportedLogicalDrives[j]);
            }

            destinationJsonText = Json_Fun.Get_Json_String(overallInfo, typeof(ICStorageOverallInfo));
        }

        /// <summary>
        /// Reads the SMART attributes of one drive from the list built by the last Find and copies
        /// them into the report's Logs. It then adds decoded temperature, power-on time and
        /// endurance entries wherever a parser recognises the data.
        /// </summary>
        private void RetrieveSMART(ICStorageComboInputArgs sourceArgs, out string destinationJsonText)
        {
            bool bStatus = false;
            int assignedPhysicalAddress = 0;

            int targetPhysicalIndex = -1;
            List<SmartAttribute> foundSmartAttributes = null;
            List<ICStorageSmartAttribute> smartAttributes = null;
            ICStorageSmartAttributeReport attributeReport = null;

            ICStorageSmartLog temperatureLog = null;
            ICStorageSmartLog powerOnTimeLog = null;
            ICStorageSmartLog sataEnduranceLog = null;
            ICStorageSmartLog nvmeEnduranceLog = null;

            int decodePwroffIndex = -1;
            float decodeTemperature = 0.0f;
            int decodePowerOnTime = 0;
            float decodePercentageUsed = 0.0f;
            int decodeAverageEraseCount = 0;

            destinationJsonText = string.Empty;

            // -1 means no drive is selected; the empty string this returns makes
            // RetrieveCapability report an error.
            if (sourceArgs.PhysicalAddress == -1) return;
            assignedPhysicalAddress = sourceArgs.PhysicalAddress;

            if (m_diskDriveManager == null) return;

            // The list is not rescanned here, so it stays empty until an information request has
            // run.
            if (m_diskDriveManager.Items.Count == 0)
            {
                return;
            }

            targetPhysicalIndex = m_diskDriveManager.IndexOf(assignedPhysicalAddress);
            if (targetPhysicalIndex == -1)
            {
                return;
            }

            foundSmartAttributes = new List<SmartAttribute>();

            attributeReport = new ICStorageSmartAttributeReport();
            smartAttributes = attributeReport.Logs;

            bStatus = m_diskDriveManager.Items[targetPhysicalIndex].ReadSmart(ref foundSmartAttributes);
            // CopyTo clears and refills attributeReport.Logs in place.
            StorageDataConverter.CopyTo(foundSmartAttributes, ref smartAttributes);

            // Each parser also returns the index of the attribute it decoded from;
            // decodePwroffIndex is overwritten by every call.
            if (SmartAttributeConverter.ParseTemperature(m_diskDriveManager.Items[targetPhysicalIndex].BusInterface,
                                                         foundSmartAttributes,
                                                         out decodePwroffIndex,
                                                         out decodeTemperature))
            {
                temperatureLog = new ICStorageSmartLog();
                temperatureLog.LogType = ICStorageSmartLogTypes.Temperature;
                temperatureLog.DecodeValue = decodeTemperature;
                // The index is checked against the attribute list before use, so an index outside
                // it, such as -1, leaves Identifier unset.
                if (decodePwroffIndex >= 0 && decodePwroffIndex < foundSmartAttributes.Count) temperatureLog.Identifier = foundSmartAttributes[decodePwroffIndex].Identifier;
                attributeReport.DecodeLogs.Add(temperatureLog);
            }
            if (SmartAttributeConverter.ParsePowerOnTime(m_diskDriveManager.Items[targetPhysicalIndex].BusInterface,
                                                         foundSmartAttributes,
                                                         out decodePwroffIndex,
                                                         out decodePowerOnTime))
            {
                powerOnTimeLog = new ICStorageSmartLog();
                powerOnTimeLog.LogType = ICStorageSmartLogTypes.PowerOnTime;
                powerOnTimeLog.DecodeValue = decodePowerOnTime;
                if (decodePwroffIndex >= 0 && decodePwroffIndex < foundSmartAttributes.Count) powerOnTimeLog.Identifier = foundSmartAttributes[decodePwroffIndex].Identifier;
                attributeReport.DecodeLogs.Add(powerOnTimeLog);
            }

            // Endurance parsing receives the whole drive object rather than only its bus
            // interface.
            if (SmartAttributeConverter.ParseEndurance(m_diskDriveManager.Items[targetPhysicalIndex],
                                                       foundSmartAttributes,
                                                       out decodePwroffIndex,
                                                       out decodePercentageUsed))
            {
                sataEnduranceLog = new ICStorageSmartLog();
                sataEnduranceLog.LogType = ICStorageSmartLogTypes.SataEndurance;
                sataEnduranceLog.DecodeValue = decodePercentageUsed;
                if (decodePwroffIndex >= 0 && decodePwroffIndex < foundSmartAttributes.Count) sataEnduranceLog.Identifier = foundSmartAttributes[decodePwroffIndex].Identifier;
                attributeReport.DecodeLogs.Add(sataEnduranceLog);
            }

            // Average erase count parsing needs the controller vendor as well as the bus
            // interface.
            if (SmartAttributeConverter.ParseAverageEraseCount(m_diskDriveManager.Items[targetPhysicalIndex].ControllerVendor,
                                                               m_diskDriveManager.Items[targetPhysicalIndex].BusInterface,
                                                               foundSmartAttributes,
                                                               out decodePwroffIndex,
                                                               out decodeAverageEraseCount))
            {
                nvmeEnduranceLog = new ICStorageSmartLog();
                nvmeEnduranceLog.LogType = ICStorageSmartLogTypes.NvmeEndurance;
                nvmeEnduranceLog.DecodeValue = decodeAverageEraseCount;
                if (decodePwroffIndex >= 0 && decodePwroffIndex < foundSmartAttributes.Count) nvmeEnduranceLog.Identifier = foundSmartAttributes[decodePwroffIndex].Identifier;
                attributeReport.DecodeLogs.Add(nvmeEnduranceLog);
            }

            destinationJsonText = Json_Fun.Get_Json_String(attributeReport, typeof(ICStorageSmartAttributeReport));
        }

        /// <summary>
        /// Returns false without touching any drive when the address is -1, the list is empty or no
        /// entry matches.
        /// </summary>
        private bool ExecuteSecureErase(ICStorageComboInputArgs sourceArgs)
        {
            bool bExecuted = false;
            int assignedPhysicalAddress = 0;

            int targetPhysicalIndex = -1;

            if (sourceArgs.PhysicalAddress == -1) return bExecuted;
            assignedPhysicalAddress = sourceArgs.PhysicalAddress;

            if (m_diskDriveManager == null) return bExecuted;

            if (m_diskDriveManager.Items.Count == 0)
            {
                return bExecuted;
            }

            targetPhysicalIndex = m_diskDriveManager.IndexOf(assignedPhysicalAddress);
            if (targetPhysicalIndex == -1)
            {
                return bExecuted;
            }

            bExecuted = m_diskDriveManager.Items[targetPhysicalIndex].SecureErase();
            // After a successful erase the system is asked to rescan its disks;
            // m_diskDriveManager's list is not refreshed until the next information request.
            if (bExecuted) DiskPartCommandLine.RescanDisk();

            return bExecuted;
        }

        private bool ExecuteUpdateFirmware(ICStorageComboInputArgs sourceArgs)
        {
            bool bUpdated = false;
            int assignedPhysicalAddress = 0;

            int targetPhysicalIndex = -1;
            string filePath = string.Empty;

            if (sourceArgs.PhysicalAddress == -1) return bUpdated;
            assignedPhysicalAddress = sourceArgs.PhysicalAddress;

            // If FirmwareUpdateArgs is null, the exception raised here is reported through
            // UpdateCapability's catch.
            if (string.IsNullOrEmpty(sourceArgs.FirmwareUpdateArgs.FilePath) || string.IsNullOrWhiteSpace(sourceArgs.FirmwareUpdateArgs.FilePath)) return bUpdated;
            filePath = sourceArgs.FirmwareUpdateArgs.FilePath;
            // The file is checked before the drive lookup, so a missing file returns false even
            // for a valid address.
            if (!File.Exists(filePath)) return bUpdated;

            if (m_diskDriveManager == null) return bUpdated;

            if (m_diskDriveManager.Items.Count == 0)
            {
                return bUpdated;
            }

            targetPhysicalIndex = m_diskDriveManager.IndexOf(assignedPhysicalAddress);
            if (targetPhysicalIndex == -1)
            {
                return bUpdated;
            }

            // The path is passed on unchanged; the drive object performs the write and reports
            // whether it succeeded.
            bUpdated = m_diskDriveManager.Items[targetPhysicalIndex].WriteFirmware(filePath);

            return bUpdated;
        }
        #endregion
    }
}
