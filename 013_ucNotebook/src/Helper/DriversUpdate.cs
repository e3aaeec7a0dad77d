/*
 * Builds the notebook's update list and hands it to subscribers. It runs system detection, walks
 * each child of the root driver element in the shared Component.doc catalogue, and for each entry
 * works out the installed version and the offered version, then asks a Compare method whether an
 * update applies. SendUpdateList runs ConvertList on a worker task. ConvertList fills one
 * Device_Capability_Desp whose Ext_Desp dictionary carries two JSON arrays, one of items needing
 * an update and one of every item that could be evaluated, and passes it out through UpdateReturn
 * and ResultReturnEvent. The catalogue is walked only on OS build 22000 or later when
 * Component.MasterTrigger agrees; otherwise both arrays are empty.
 */
using ComHeader;
using CoreFrame;
using GBT_Comm_Fun;
using KeyboardDomainLogic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;


namespace ucNotebook.Helper
{
    /// <summary>
    /// The class keeps no state besides the event. The catalogue, the detected devices, the
    /// comparison rules and the machine settings are all reached through static members of
    /// Component, Detect, Compare and ComData, which the query reads and, in the case of
    /// Component.trigger and Detect.UpdateGroup, also writes.
    /// </summary>
    public class DriversUpdate
    {
        /// <summary>
        /// Entry point for a query. Awaiting the returned task completes only after ConvertList has
        /// finished, which is after ResultReturnEvent has already been raised. An exception thrown
        /// in ConvertList outside its per-element handlers, for example during detection or
        /// serialization, surfaces at this await.
        /// </summary>
        public async Task SendUpdateList()
        {
            // The anonymous delegate becomes an Action, so StartNew returns a plain Task that runs
            // on a thread-pool thread. Subscribers to ResultReturnEvent are therefore called on
            // that pool thread, not on the thread that called SendUpdateList.
            await Task.Factory.StartNew(delegate
            {
                this.ConvertList();
            });
        }

        /// <summary>
        /// Does the whole query synchronously: detection, catalogue walk, per-entry evaluation,
        /// serialization and the event. Each catalogue element is handled inside its own try/catch,
        /// so one failing element is logged as a FailItem and skipped while the loop goes on. The
        /// code before and after the loop has no such guard.
        /// </summary>
        private void ConvertList()
        {
            // The start and end lines use the same log tag as the FailItem lines, so a failing
            // element can be placed within the query that logged it.
            Loggin.Save_to_Log("[NB]UpdateCenter", "Query Start.");
            // Element names taken down the generic driver path: Component.Common supplies the
            // catalogue data, the element is matched to a detected device, and the device's
            // installed driver version is compared with the offered one. Enumerable.Contains on a
            // string array uses exact, case-sensitive equality, so a catalogue name differing only
            // in case is not handled here.
            string[] driverName = new string[]
            {
                "chipset",
                "mei",
                "intelipf",
                "intelhid",
                "sio",
                "isst",
                "lan",
                "tpad",
                "tbolt",
                "fprint",
                "Creader",
                "intelpmt",
                "inteldtt",
                "intelgna",
                "intelnpu",
                "agpu",
                
            };
            // Element names taken down the application path, where the installed version is read
            // by a detector chosen per name in the switch below rather than from a matched device.
            // A name present in both arrays would take the driver path, because driverName is
            // tested first.
            string[] appName = new string[]
            {
                "dts",
                "dragon",
                "xca",
                "dolbyFunc",
                "boostDB",
                "diffusion",
                "SdModel",
                "chip_sw",
                "Sd_Web"
            };
            // Detection runs before the catalogue is touched, ahead of every Detect call and every
            // Detect.UpdateGroup lookup below.
            Detect.GatherSystemInfo();
            // Always ends up with exactly one element, the descriptor built below, and is passed
            // to subscribers as the event sender.
            List<Device_Capability_Desp> lstDevInfo = new List<Device_Capability_Desp>();
            Device_Capability_Desp item = new Device_Capability_Desp();
            // Base flag value 107. The two tests below only OR bits in, so the value can grow but
            // never drop below 107. Worked: Macro set and OnlyWhite set gives 107 | 640 = 747;
            // Macro clear and OnlyWhite clear gives 107 | 16 = 123; Macro set and OnlyWhite clear
            // gives 763.
            item.Support_Flag = 107;
            // 640 is 512 + 128, and neither bit is present in 107, so this OR always raises the
            // value by exactly 640.
            if (ComHeader.ComData.KeyboardValue.Macro)
            {
                item.Support_Flag |= 640;
            }
            // Note the negation: the 16 bit is added when OnlyWhite is false. 107 does not contain
            // 16, so this adds exactly 16.
            if (!ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                item.Support_Flag |= 16;
            }
            // Category and device IDs are constants; only the flags and the display name, taken
            // from the BIOS model name in ComData, vary between machines.
            item.Device_Category_ID = 18;
            item.Device_ID = 1;
            item.Device_Desp_Name = ComHeader.ComData.sBiosModelName;
            // A new dictionary per query, so the three Add calls, Cap_Update here and Update_List
            // and Update_List_UpToDate after the loop, never meet an existing key. Dictionary.Add
            // throws on a duplicate key.
            item.Ext_Desp = new Dictionary<string, string>();
            item.Ext_Desp.Add("Cap_Update", "Update_List");
            // Items for which a Compare method, or for xpan the version test, reported that an
            // update applies; serialized under the Update_List key.
            List<UpdateItemInfo> updateitemlist = new List<UpdateItemInfo>();
            // Every item that was fully built, whether an update applies or not; serialized under
            // Update_List_UpToDate. Each branch adds to this list after its conditional add to
            // updateitemlist, with the same object, so this list always contains every item in the
            // other one.
            List<UpdateItemInfo> updateitemlist_all = new List<UpdateItemInfo>();
            // Component.trigger is reset to 0 before CommonInfo and MasterTrigger run, so each
            // query starts from the same value rather than one left by an earlier query.
            Component.trigger = 0;
            Component.CommonInfo();
            // The && short-circuits, so MasterTrigger is not called on builds below 22000. When
            // the gate fails, both lists stay empty but are still serialized, so subscribers
            // receive "[]" under both keys rather than missing keys.
            if (CoreFrame.Component.OsVer >= 22000 && CoreFrame.Component.MasterTrigger())
            {
                // Walks the direct children of the root element named driver in Component.doc; the
                // child's element name selects a branch below. A child whose name matches no
                // branch produces no item and no log line.
                foreach (XElement xelement in Component.doc.XPathSelectElements("/driver").Elements())
                {
                    UpdateObject updateObject;
                    // A new item per element, preset as an installable driver in the system-core
                    // group. Branches overwrite ItemType, and for BIOS and keyboard parts also
                    // ItemDescription.Category, and fill in names, versions, link and size.
                    UpdateItemInfo updateitem = new UpdateItemInfo();
                    updateitem.isSelected = false;
                    updateitem.Product = Category_ID_Enum.PID_UPDATE;
                    updateitem.ItemType = UpdateType.UT_Driver;
                    updateitem.GroupName = UpdateGroup.UG_System_Core;
                    updateitem.ItemDescription = new DetailInformation();
                    updateitem.ItemDescription.Category = UpdateType.UT_Driver;
                    updateitem.ItemDescription.ProductType = Category_ID_Enum.PID_UPDATE;
                    // Status is set only here, so every item in both JSON arrays carries the
                    // installable state with progress 0; isSelected likewise stays false for every
                    // item.
                    updateitem.Status = new StatusInfo
                    {
                        StatusMsg = SetupStatus.SS_CanInstall,
                        ProgressValue = 0
                    };
                    // Generic driver path. The boolean result of Component.Common decides whether
                    // the element is used at all; when it returns false, nothing is added and
                    // nothing is logged.
                    if (driverName.Contains(xelement.Name.ToString()))
                    {
                        try
                        {
                            string dev_n;
                            string locver;
                            string locFs;
                            string locfl;
                            bool reboot;
                            bool nonupdate;
                            bool cpa;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            string _ven;
                            string _dev;
                            // The thirteen out values arrive in a fixed order: device name,
                            // offered version, download link, a second location string, the two
                            // flags handed to Compare, the restart flag, release date, display
                            // name, description, file size text, and the vendor and device IDs.
                            if (Component.Common(xelement.Name.ToString(), out dev_n, out locver, out locFs, out locfl, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                // Matching prefers IDs. When the catalogue gives both a vendor and
                                // a device ID, the first detected object whose HWid contains both
                                // substrings is taken; otherwise the first object whose Name
                                // contains the catalogue device name. Both are substring tests,
                                // and List.Find returns the earliest match in detection order.
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(dev_n));
                                }
                                // No detected device matched, so this element adds nothing to
                                // either list and logs nothing.
                                if (updateObject != null)
                                {
                                    // NewVersion and ItemDescription.Version both carry the
                                    // catalogue version, while Version below carries the installed
                                    // driver version read from the matched device.
                                    updateitem.NewVersion = locver;
                                    updateitem.ItemDescription.Version = locver;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    updateitem.Version = updateObject.Drv;
                                    updateitem.Link = locFs;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    // Compare.Common decides update-list membership from the
                                    // installed version, the offered version and the two catalogue
                                    // flags, in that order.
                                    if (Compare.Common(updateObject.Drv, locver, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    // Added outside the Compare test, so this list also holds
                                    // items that are already current.
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            // Any exception in this branch, from the catalogue read, the lookup,
                            // parsing or comparison, ends here. Only the element name is logged,
                            // not the exception, and the loop continues with the next element.
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (appName.Contains(xelement.Name.ToString()))
                    {
                        // Application path. Component.Common is called with the same thirteen-slot
                        // order, but extra is passed for the fourth, twelfth and thirteenth slots,
                        // so it holds whichever the callee assigns last. The first slot here is a
                        // main version string that some detectors below take as input.
                        try
                        {
                            string mainver;
                            string newver;
                            string link;
                            string extra;
                            bool nonupdate;
                            bool cpa;
                            bool reboot;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            if (Component.Common(xelement.Name.ToString(), out mainver, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out extra, out extra))
                            {
                                // curver starts null because BoostDb takes it by ref, which
                                // requires an assigned variable; every other detector assigns it
                                // through out.
                                string curver = null;
                                bool ready = true;
                                // Each application has its own detector for its installed version:
                                // dts and dolbyFunc share UwpV keyed by mainver; diffusion,
                                // chip_sw and Sd_Web go through ReturnFromRegistry; the rest use
                                // dedicated methods. Every name in appName has a case here.
                                switch (xelement.Name.ToString())
                                {
                                    case "dts":
                                        Detect.UwpV(mainver, out curver);
                                        break;
                                    case "dragon":
                                        Detect.DragonV(out curver);
                                        break;
                                    case "xca":
                                        Detect.XcaV(out curver);
                                        break;
                                    case "dolbyFunc":
                                        Detect.UwpV(mainver, out curver);
                                        break;
                                    case "boostDB":
                                        Detect.BoostDb(ref curver);
                                        break;
                                    case "diffusion":
                                        Detect.ReturnFromRegistry(ref ready, ref mainver, out curver);
                                        break;
                                    case "SdModel":
                                        Detect.SdModelV(out curver);
                                        break;
                                    case "chip_sw":
                                        // chip_sw is the only registry case that clears ready
                                        // before the call; diffusion and Sd_Web pass it as true.
                                        // ReturnFromRegistry takes ready and mainver by ref, so it
                                        // may change either of them.
                                        ready = false;
                                        Detect.ReturnFromRegistry(ref ready, ref mainver, out curver);
                                        break;
                                    case "Sd_Web":
                                        Detect.ReturnFromRegistry(ref ready, ref mainver, out curver);
                                        break;
                                }
                                // Applications need no device match: once Common succeeds the item
                                // is always built, whatever curver holds, and Compare.Common alone
                                // decides whether it counts as an update.
                                updateitem.ItemType = UpdateType.UT_App;
                                updateitem.NewVersion = newver;
                                updateitem.ItemDescription.Version = newver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                updateitem.Version = curver;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (Compare.Common(curver, newver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "audio")
                    {
                        // Audio uses the generic Common lookup and device matching, but its
                        // comparison goes to Compare.Common1, which besides the two versions
                        // receives the catalogue device name and the Name of the matched device.
                        try
                        {
                            string _ven;
                            string _dev;
                            string dev_n;
                            string locver2;
                            string locFl2;
                            string extra;
                            bool package;
                            bool nonupdate;
                            bool reboot;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            // The fifth and sixth out slots are named package and nonupdate here;
                            // they are passed to Common1 in that same order, so the catalogue
                            // flags keep their slot positions.
                            if (Component.Common(xelement.Name.ToString(), out dev_n, out locver2, out locFl2, out extra, out package, out nonupdate, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(dev_n));
                                }
                                if (updateObject != null)
                                {
                                    updateitem.NewVersion = locver2;
                                    updateitem.ItemDescription.Version = locver2;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    updateitem.Version = updateObject.Drv;
                                    updateitem.Link = locFl2;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    if (Compare.Common1(updateObject.Drv, locver2, dev_n, updateObject.Name, package, nonupdate))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "iwifi" || xelement.Name == "ibt" || xelement.Name == "qwifi" || xelement.Name == "qbt")
                    {
                        // The four entries iwifi, ibt, qwifi and qbt read their catalogue data
                        // through Component.ComboCard instead of Common, with the same slot order.
                        // Matching and comparison then follow the generic driver path.
                        try
                        {
                            string _dev = null;
                            string _ven;
                            string dev_n;
                            string newver;
                            string link;
                            string extra;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            if (Component.ComboCard(xelement.Name.ToString(), out dev_n, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(dev_n));
                                }
                                if (updateObject != null)
                                {
                                    updateitem.NewVersion = newver;
                                    updateitem.ItemDescription.Version = newver;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    updateitem.Version = updateObject.Drv;
                                    updateitem.Link = link;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    if (Compare.Common(updateObject.Drv, newver, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "irst")
                    {
                        // irst has no device lookup. Component.Irst supplies a detection
                        // executable and argument, and Detect.IrstV uses them together with
                        // Component.Raid to report the installed version. newver is passed for
                        // both the second and fourth out slots, so it holds whichever value Irst
                        // assigns last.
                        try
                        {
                            string exe;
                            string newver;
                            string detectArg;
                            string extra;
                            string relday;
                            string item_name;
                            string desc;
                            string curver;
                            string link;
                            string filesize = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            // Because there is no device match, every element for which Irst
                            // returns true yields an item, unless a later step throws.
                            if (Component.Irst(out exe, out newver, out detectArg, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize))
                            {
                                updateitem.NewVersion = newver;
                                updateitem.ItemDescription.Version = newver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                // The installed version is read after the catalogue fields are
                                // copied; if IrstV throws, the partly filled item is discarded by
                                // the catch.
                                Detect.IrstV(exe, detectArg, Component.Raid, out curver);
                                updateitem.Version = curver;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (Compare.Common(curver, newver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "igpu")
                    {
                        // Component.Igpu is called without the element name. It returns a device
                        // name, igpu, used for the Name fallback match, and mainver, the offered
                        // version that is compared with the installed driver.
                        try
                        {
                            string _dev = null;
                            string igpu;
                            string _ven;
                            string mainver;
                            string link;
                            string extra;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            if (Component.Igpu(out igpu, out mainver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(igpu));
                                }
                                if (updateObject != null)
                                {
                                    updateitem.NewVersion = mainver;
                                    updateitem.ItemDescription.Version = mainver;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    updateitem.Version = updateObject.Drv;
                                    updateitem.Link = link;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    if (Compare.Common(updateObject.Drv, mainver, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "ngpu")
                    {
                        // Component.Ngpu is handed extra for its second and fourth slots and puts
                        // the offered version in the third. Matching and comparison follow the
                        // generic path, with the returned ngpu name as the fallback.
                        try
                        {
                            string _dev = null;
                            string ngpu;
                            string _ven;
                            string newver;
                            string extra;
                            string link;
                            string filesize;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string desc;
                            if (Component.Ngpu(out ngpu, out extra, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(ngpu));
                                }
                                if (updateObject != null)
                                {
                                    updateitem.NewVersion = newver;
                                    updateitem.ItemDescription.Version = newver;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    updateitem.Version = updateObject.Drv;
                                    updateitem.Link = link;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    if (Compare.Common(updateObject.Drv, newver, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "cder")
                    {
                        // cder follows the irst pattern: no device lookup, Component.Creader gives
                        // an executable and argument, Detect.CreaderV reports the installed
                        // version, and newver again fills two out slots, keeping the value written
                        // last.
                        try
                        {
                            string exe;
                            string detectArg;
                            string newver;
                            string extra;
                            string link;
                            string curver;
                            string filesize = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string desc;
                            if (Component.Creader(out exe, out newver, out detectArg, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize))
                            {
                                updateitem.NewVersion = newver;
                                updateitem.ItemDescription.Version = newver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                Detect.CreaderV(exe, detectArg, out curver);
                                updateitem.Version = curver;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (Compare.Common(curver, newver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "fw")
                    {
                        // fw joins two firmware versions into one item typed as BIOS. Offered and
                        // installed versions are shown as BIOS/EC pairs: an offered BIOS 1.07 with
                        // EC 2.03 becomes "1.07/2.03".
                        try
                        {
                            string targetModel;
                            string newBios;
                            string newEc;
                            string link;
                            string extra;
                            string curModel;
                            string curBios;
                            string curEc;
                            string filesize = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string desc;
                            if (Component.FW(out targetModel, out newBios, out newEc, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize))
                            {
                                updateitem.ItemType = UpdateType.UT_BIOS;
                                updateitem.NewVersion = newBios + "/" + newEc;
                                updateitem.ItemDescription.Version = newBios + "/" + newEc;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                updateitem.ItemDescription.Category = UpdateType.UT_BIOS;
                                // BiosV yields the current model and BIOS version and EcV the EC
                                // version. These probes run only after FW has returned true.
                                Detect.BiosV(out curModel, out curBios);
                                Detect.EcV(out curEc);
                                updateitem.Version = curBios + "/" + curEc;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                // Compare.Fw receives the model, BIOS and EC parts separately
                                // together with the target model, so the joined display strings
                                // play no part in the decision.
                                if (Compare.Fw(curModel, targetModel, curBios, newBios, curEc, newEc, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "kbfw")
                    {
                        // kbfw is typed as keyboard. Its item fields are filled before the
                        // installed version is known, and that version comes from a hardware ID or
                        // from FusionController rather than from a driver version.
                        try
                        {
                            string _ven;
                            string _dev;
                            string highver;
                            string extra;
                            string link;
                            string desc;
                            string fusionStr = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string filesize;
                            // Kbfw returns no device name, so there is no Name fallback; without
                            // IDs the installed version is asked from the controller instead.
                            if (Component.Kbfw(out highver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                updateitem.ItemType = UpdateType.UT_KEYBOARD;
                                updateitem.NewVersion = highver;
                                updateitem.ItemDescription.Version = highver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                updateitem.ItemDescription.Category = UpdateType.UT_KEYBOARD;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                // With both IDs, FwHwidRev derives the installed revision from the
                                // matched device's HWid. Find returns null when no device matches,
                                // reading HWid then throws, and the catch logs the element, which
                                // reaches neither list.
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    fusionStr = Detect.FwHwidRev(updateObject.HWid);
                                }
                                else
                                {
                                    // Without IDs, the controller's version is cut to five
                                    // characters by dropping leading ones: length 6 loses one and
                                    // length 7 loses two, so "X12345" and "XY12345" both become
                                    // "12345". Any other length is kept unchanged.
                                    fusionStr = FusionController.GetFusionVersion();
                                    if (fusionStr.Length != 5)
                                    {
                                        if (fusionStr.Length == 6)
                                        {
                                            fusionStr = fusionStr.Substring(1, fusionStr.Length - 1);
                                        }
                                        else if (fusionStr.Length == 7)
                                        {
                                            fusionStr = fusionStr.Substring(2, fusionStr.Length - 2);
                                        }
                                    }
                                }
                                string fusionver = fusionStr;
                                updateitem.Version = fusionver;
                                // The normalized string is both shown as Version and compared with
                                // the catalogue's highver through the same Compare.Common used for
                                // drivers.
                                if (Compare.Common(fusionver, highver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "lbfw")
                    {
                        // lbfw mirrors kbfw step for step for the light bar: Component.Lbfw
                        // supplies the catalogue data and FusionController.GetLightBarVersion the
                        // fallback version.
                        try
                        {
                            string _ven;
                            string _dev;
                            string highver;
                            string link;
                            string extra;
                            string desc;
                            string lightbarStr = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            string relday;
                            string item_name;
                            string filesize;
                            if (Component.Lbfw(out highver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                updateitem.ItemType = UpdateType.UT_KEYBOARD;
                                updateitem.NewVersion = highver;
                                updateitem.ItemDescription.Version = highver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                updateitem.ItemDescription.Category = UpdateType.UT_KEYBOARD;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (_ven != null && _dev != null)
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    lightbarStr = Detect.FwHwidRev(updateObject.HWid);
                                }
                                else
                                {
                                    // Same trimming rule as the keyboard firmware: a 6-character
                                    // value drops its first character and a 7-character one its
                                    // first two, so any raw value 5 to 7 characters long is
                                    // compared as five.
                                    lightbarStr = FusionController.GetLightBarVersion();
                                    if (lightbarStr.Length != 5)
                                    {
                                        if (lightbarStr.Length == 6)
                                        {
                                            lightbarStr = lightbarStr.Substring(1, lightbarStr.Length - 1);
                                        }
                                        else if (lightbarStr.Length == 7)
                                        {
                                            lightbarStr = lightbarStr.Substring(2, lightbarStr.Length - 2);
                                        }
                                    }
                                }
                                string lightbarVer = lightbarStr;
                                updateitem.Version = lightbarVer;
                                if (Compare.Common(lightbarVer, highver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "camfw")
                    {
                        // camfw uses the generic Common lookup and device matching, is typed as
                        // keyboard, and takes its installed version from the matched device's
                        // HWid.
                        try
                        {
                            string _ven;
                            string _dev;
                            string dev_n;
                            string locver2;
                            string locFs;
                            string extra;
                            bool package;
                            bool nonupdate;
                            bool reboot;
                            string relday;
                            string item_name;
                            string desc;
                            string filesize;
                            if (Component.Common(xelement.Name.ToString(), out dev_n, out locver2, out locFs, out extra, out package, out nonupdate, out reboot, out relday, out item_name, out desc, out filesize, out _ven, out _dev))
                            {
                                if (_ven != null && _dev != null)
                                {
                                    // There is no null test after the lookup here. When no device
                                    // matches, reading updateObject.HWid throws, the catch logs a
                                    // FailItem for camfw, and no item is added.
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                }
                                else
                                {
                                    updateObject = Detect.UpdateGroup.ToList<UpdateObject>().Find((UpdateObject f) => f.Name.Contains(dev_n));
                                }
                                updateitem.ItemType = UpdateType.UT_KEYBOARD;
                                updateitem.NewVersion = locver2;
                                updateitem.ItemDescription.Version = locver2;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                updateitem.ItemDescription.Category = UpdateType.UT_KEYBOARD;
                                string camver = Detect.HwidRev(updateObject.HWid);
                                updateitem.Version = camver;
                                updateitem.Link = locFs;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                // package and nonupdate come from the fifth and sixth out slots
                                // and go into Compare.Common's third and fourth parameters, the
                                // same positions the driver path fills with nonupdate and cpa.
                                if (Compare.Common(camver, locver2, package, nonupdate))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "xpan")
                    {
                        // xpan is considered only when ComData.bPantone is set; otherwise the
                        // branch does nothing and logs nothing.
                        try
                        {
                            if (ComHeader.ComData.bPantone)
                            {
                                string mainver;
                                string newver;
                                string extra;
                                string relday;
                                string item_name;
                                string desc;
                                string link;
                                string filesize = null;
                                string _ver = null;
                                bool reboot;
                                bool nonupdate;
                                bool cpa;
                                bool installed = false;
                                if (Component.Common(xelement.Name.ToString(), out mainver, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out extra, out extra))
                                {
                                    updateitem.ItemType = UpdateType.UT_App;
                                    updateitem.NewVersion = newver;
                                    updateitem.ItemDescription.Version = newver;
                                    updateitem.RequireRestart = reboot;
                                    updateitem.ItemDescription.ReleasedDate = relday;
                                    updateitem.Name = item_name;
                                    updateitem.ItemDescription.Descriptions = desc;
                                    // The Xrite setting chooses the detector: XpanV when it is
                                    // off, XrtieGen2Profiles when it is on. The else-if tests the
                                    // opposite of the if, so exactly one of them runs and _ver is
                                    // always assigned by one of them.
                                    if (!ComHeader.ComData.SettingValue.Xrite)
                                    {
                                        Detect.XpanV(out installed, out _ver);
                                    }
                                    else if (ComHeader.ComData.SettingValue.Xrite)
                                    {
                                        Detect.XrtieGen2Profiles(out installed, out _ver);
                                    }
                                    updateitem.Version = _ver;
                                    updateitem.Link = link;
                                    updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                    if (_ver != "1.0.0.0")
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                    updateitemlist_all.Add(updateitem);
                                }
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "wimfile")
                    {
                        // wimfile is an application entry whose installed version comes from
                        // WimfileV and is judged by Compare.DateCode instead of Compare.Common,
                        // the same comparison used for pdfw1 and pdfw2.
                        try
                        {
                            string mainver;
                            string newver;
                            string extra;
                            string relday;
                            string item_name;
                            string desc;
                            string curver;
                            string link;
                            string filesize = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            if (Component.Common(xelement.Name.ToString(), out mainver, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out extra, out extra))
                            {
                                updateitem.ItemType = UpdateType.UT_App;
                                updateitem.NewVersion = newver;
                                updateitem.ItemDescription.Version = newver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                Detect.WimfileV(out curver);
                                updateitem.Version = curver;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (Compare.DateCode(curver, newver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "pdfw1" || xelement.Name == "pdfw2")
                    {
                        // pdfw1 and pdfw2 share one branch, are typed as keyboard and use
                        // Compare.DateCode.
                        try
                        {
                            string mainver;
                            string newver;
                            string extra;
                            string relday;
                            string item_name;
                            string desc;
                            string curver;
                            string link;
                            string filesize = null;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            if (Component.Common(xelement.Name.ToString(), out mainver, out newver, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize, out extra, out extra))
                            {
                                updateitem.ItemType = UpdateType.UT_KEYBOARD;
                                updateitem.NewVersion = newver;
                                updateitem.ItemDescription.Version = newver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.ItemDescription.Descriptions = desc;
                                // The last character of the element name, "1" for pdfw1 and "2"
                                // for pdfw2, is passed to PdFwV so that each entry reads its own
                                // installed version.
                                Detect.PdFwV(xelement.Name.ToString().Substring(xelement.Name.ToString().Length - 1, 1), out curver);
                                updateitem.Version = curver;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                if (Compare.DateCode(curver, newver, nonupdate, cpa))
                                {
                                    updateitemlist.Add(updateitem);
                                }
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                    else if (xelement.Name == "bios"  || xelement.Name == "ec")
                    {
                        // bios and ec share Component.BiosEc, keyed by the element name. It
                        // returns the offered version highver and a separate comparison target;
                        // highver is only shown, and Compare.BiosEc decides from the target and
                        // the current value.
                        try
                        {
                            string highver;
                            string target;
                            string extra;
                            string relday;
                            string item_name;
                            string desc;
                            string link;
                            string curBios;
                            string curVer;
                            string curEc = null;
                            string filesize;
                            bool reboot;
                            bool nonupdate;
                            bool cpa = false;
                            if (Component.BiosEc(xelement.Name.ToString(), out highver, out target, out link, out extra, out nonupdate, out cpa, out reboot, out relday, out item_name, out desc, out filesize))
                            {
                                updateitem.NewVersion = highver;
                                updateitem.ItemDescription.Version = highver;
                                updateitem.RequireRestart = reboot;
                                updateitem.ItemDescription.ReleasedDate = relday;
                                updateitem.Name = item_name;
                                updateitem.Link = link;
                                updateitem.FileSize = CoreX14.SizeConvert(Convert.ToDouble(filesize));
                                // BiosV's first out value, named curModel in the fw branch and
                                // curBios here, is what Compare.BiosEc checks against target; the
                                // second is shown as the installed Version.
                                if (xelement.Name.ToString() == "bios")
                                {
                                    updateitem.ItemType = UpdateType.UT_BIOS;
                                    updateitem.ItemDescription.Category = UpdateType.UT_BIOS;
                                    Detect.BiosV(out curBios, out curVer);
                                    updateitem.Version = curVer;
                                    if (Compare.BiosEc(xelement.Name.ToString(), target, curBios, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                }
                                else if (xelement.Name.ToString() == "ec")
                                {
                                    // ec is typed as keyboard, not BIOS, and compares the EC
                                    // version from EcV with the target.
                                    updateitem.ItemType = UpdateType.UT_KEYBOARD;
                                    updateitem.ItemDescription.Category = UpdateType.UT_KEYBOARD;
                                    Detect.EcV(out curEc);
                                    updateitem.Version = curEc;
                                    if (Compare.BiosEc(xelement.Name.ToString(), target, curEc, nonupdate, cpa))
                                    {
                                        updateitemlist.Add(updateitem);
                                    }
                                }
                                // Added for either name; the outer test admits only bios and ec,
                                // so exactly one of the two inner branches has run by this point.
                                updateitemlist_all.Add(updateitem);
                            }
                        }
                        catch
                        {
                            Loggin.Save_to_Log("[NB]UpdateCenter", "FailItem : " + xelement.Name.ToString());
                        }
                    }
                }
            }
            // Both lists are serialized once, after the loop, with Newtonsoft's default settings.
            // They share item objects, so an item needing an update appears in both JSON arrays.
            string json = JsonConvert.SerializeObject(updateitemlist);
            item.Ext_Desp.Add("Update_List", json);
            string json_all = JsonConvert.SerializeObject(updateitemlist_all);
            item.Ext_Desp.Add("Update_List_UpToDate", json_all);
            lstDevInfo.Add(item);
            // Detect.UpdateGroup is shared static state searched by the lookups above; it is
            // cleared once the lists are serialized, so devices found for this query are not
            // matched in a later one.
            Detect.UpdateGroup.Clear();
            // The event is raised on the worker thread running ConvertList, before the task
            // returned by SendUpdateList completes.
            this.UpdateReturn(lstDevInfo);
            Loggin.Save_to_Log("[NB]UpdateCenter", "Query End");
        }
        /// <summary>
        /// Raised once per query, with the descriptor list as sender and EventArgs.Empty.
        /// Subscribers cast sender to List&lt;Device_Capability_Desp&gt; and read Ext_Desp from its
        /// single element.
        /// </summary>
        public event EventHandler ResultReturnEvent;

        /// <summary>
        /// When nobody is subscribed, the result is dropped without a log line.
        /// </summary>
        private void UpdateReturn(List<Device_Capability_Desp> lstDevInfo)
        {
            if (this.ResultReturnEvent != null)
            {
                // The payload travels as the sender argument; the EventArgs passed alongside carry
                // nothing.
                object sender = lstDevInfo;
                this.ResultReturnEvent(sender, EventArgs.Empty);
            }
        }
    }
}
