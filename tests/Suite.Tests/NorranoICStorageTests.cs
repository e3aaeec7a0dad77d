/*
 * Drives an ICDiskDriveDetector with JSON commands and checks the replies for drive information,
 * SMART decoding, secure erase, firmware writes, detection and refusals. Each command wraps a step
 * id and target-specific input. The reply carries the result under the target's name and an error
 * report under the event-arguments key. SMART and erase act on the drive list from the last
 * information request, so most tests request it first. The constructor points the detector at a
 * fresh copy of the drive state for every test.
 */
using System;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using Norrano.IC.Data;
using Norrano.IC.Data.Storage;
using Norrano.IC.Storage;
using Xunit;

namespace Suite.Tests
{
    // The drives are the kernel32 stand-in's (stubs/native/kernel32disk.c): each test starts from a copy of
    // stubs/native/drives.state, a SATA drive (PhysicalDrive0, C:) and an NVMe drive (PhysicalDrive1, D: E:).
    public class NorranoICStorageTests
    {
        /// <summary>
        /// Five levels above the test output folder is the folder that holds the stubs directory.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "NorranoICStorageTests");
        private readonly ICDiskDriveDetector m_detector = new ICDiskDriveDetector();

        public NorranoICStorageTests()
        {
            Directory.CreateDirectory(m_dir);
            // Copying the state afresh stops erases and firmware writes in one test from showing
            // up in the next.
            File.Copy(Path.Combine(Root, "stubs/native/drives.state"), Path.Combine(m_dir, "drives.state"), true);
            Environment.SetEnvironmentVariable("DISKDRIVE_STATE", Path.Combine(m_dir, "drives.state"));
            Environment.SetEnvironmentVariable("WINTOOLS_DIR", m_dir);
            string path = Environment.GetEnvironmentVariable("PATH");
            string tools = Path.Combine(Root, "stubs/wintools");
            // The StartsWith check keeps repeated constructors from prepending the tools folder
            // again and again. The separator is ':', the Unix PATH separator.
            if (!path.StartsWith(tools)) Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
        }

        /// <summary>
        /// Serialises the input as the command's TXT_INPUT_PARAMETER entry, then serialises the
        /// whole command and passes it to Get_SetCapability. The boolean result says whether the
        /// request succeeded.
        /// </summary>
        private bool Send(UI_Ids step, ICStorageTargetTypes selection, int address, out Device_Capability_Desp reply, string firmware = null)
        {
            ICStorageComboInputArgs input = new ICStorageComboInputArgs() { FunctionSelection = selection, PhysicalAddress = address };
            // Only firmware writes carry an image path.
            if (firmware != null) input.FirmwareUpdateArgs = new ICStorageFirmwareUpdateArgs() { FilePath = firmware };
            UI_Args_Class command = new UI_Args_Class() { UI_ID = (int)step };
            command.Ext_Args[ICStorageStringValue.TXT_INPUT_PARAMETER] = Json_Fun.Get_Json_String(input, typeof(ICStorageComboInputArgs));
            return m_detector.Get_SetCapability(Json_Fun.Get_Json_String(command, typeof(UI_Args_Class)), out reply);
        }

        private T Read<T>(UI_Ids step, ICStorageTargetTypes selection, int address = -1)
        {
            Assert.True(Send(step, selection, address, out Device_Capability_Desp reply));
            // The reply keeps each result under the name of the selected target, for example
            // SmartInterface.
            return (T)Json_Fun.From_Json_String(reply.Ext_Desp[selection.ToString()], typeof(T));
        }

        private ICStorageDiskDriveInfo[] Drives()
        {
            // This information request also refreshes the drive list that SMART and erase later
            // use.
            return Read<ICStorageOverallInfo>(UI_Ids.UI_BACKGROUND_100, ICStorageTargetTypes.InformationInterface).Infos.ToArray();
        }

        private static bool Failed(Device_Capability_Desp reply)
        {
            // A reply counts as failed when its event-arguments JSON does not contain
            // "Error":null.
            return !reply.Ext_Desp[ICGeneralStringValue.EVENT_ARGUMENTS].Contains("\"Error\":null");
        }

        [Fact]
        public void Information_lists_each_drive_with_its_features_and_letters()
        {
            Assert.True(m_detector.IsSupport());
            ICStorageDiskDriveInfo[] drives = Drives();
            Assert.Equal(new[] { "SBFK61.3", "SBM02103" }, drives.Select(d => d.IdentifyDeviceData.FirmwareRevision));
            Assert.Equal(new[] { "Smart", "Security", "Trim", "FirmwareDownload", "FormatNvm" }, drives[1].IdentifyDeviceData.ControllerFunction.SupportFeatures);
            Assert.Equal(new[] { "C:" }, drives[0].DriveLetter.Drive);
            Assert.Equal(new[] { "D:", "E:" }, drives[1].DriveLetter.Drive);
        }

        [Fact]
        public void Smart_decodes_temperature_hours_and_the_endurance_of_each_bus()
        {
            Drives();
            float[] Decoded(int address) => Read<ICStorageSmartAttributeReport>(UI_Ids.UI_BACKGROUND_100, ICStorageTargetTypes.SmartInterface, address)
                                            .DecodeLogs.Select(l => l.DecodeValue).ToArray();
            Assert.Equal(new[] { 33f, 1523f, 4f }, Decoded(0));    // SATA: 100 - SSD life left
            Assert.Equal(new[] { 38f, 2410f, 12f }, Decoded(1));   // NVMe: average erase count of the vendor log
        }

        [Fact]
        public void Secure_erase_drops_the_drive_letters_and_counts_one_erase()
        {
            Drives();
            Assert.True(Send(UI_Ids.UI_BACKGROUND_200, ICStorageTargetTypes.EraseProcess, 1, out Device_Capability_Desp reply));
            // Drive 1 loses both of its letters, and its third decoded value rises from 12 to 13.
            Assert.Empty(Drives()[1].DriveLetter.Drive);
            Assert.Equal(13f, Read<ICStorageSmartAttributeReport>(UI_Ids.UI_BACKGROUND_100, ICStorageTargetTypes.SmartInterface, 1).DecodeLogs[2].DecodeValue);
        }

        [Fact]
        public void A_firmware_write_changes_the_revision_and_needs_an_existing_image()
        {
            string image = Path.Combine(m_dir, "fw.bin");
            File.WriteAllText(image, "SBFK71.0 firmware image");
            Drives();
            // An image path that does not exist makes the write fail.
            Assert.False(Send(UI_Ids.UI_BACKGROUND_200, ICStorageTargetTypes.UpdateFirmware, 0, out Device_Capability_Desp reply, image + ".missing"));
            Assert.True(Send(UI_Ids.UI_BACKGROUND_200, ICStorageTargetTypes.UpdateFirmware, 0, out reply, image));
            Assert.True(Send(UI_Ids.UI_BACKGROUND_200, ICStorageTargetTypes.UpdateFirmware, 1, out reply, image));
            // Both drives, the SATA drive at 0 and the NVMe drive at 1, now report SBFK71.0, the
            // text at the start of the written image.
            Assert.Equal(new[] { "SBFK71.0", "SBFK71.0" }, Drives().Select(d => d.IdentifyDeviceData.FirmwareRevision));
        }

        [Fact]
        public void Disk_drive_exist_checks_the_model_names()
        {
            Assert.True(ICDiskDriveDetector.IsDiskDriveExist(true));
            File.WriteAllText(Path.Combine(m_dir, "drives.state"), "drive=0\nbus=sata\nmodel=OTHER SSD\n");
            // With true, the only drive's model name makes the check fail; without the argument,
            // any drive is enough. An empty state means no drive at all.
            Assert.False(ICDiskDriveDetector.IsDiskDriveExist(true));
            Assert.True(ICDiskDriveDetector.IsDiskDriveExist());
            File.WriteAllText(Path.Combine(m_dir, "drives.state"), "");
            Assert.False(ICDiskDriveDetector.IsDiskDriveExist());
        }

        [Fact]
        public void Unknown_commands_and_absent_drives_fail()
        {
            Device_Capability_Desp reply;
            Assert.False(Send((UI_Ids)300, ICStorageTargetTypes.InformationInterface, -1, out reply));
            // Step 300 is not handled, so the call fails and gives no reply at all.
            Assert.Null(reply);
            Assert.False(Send(UI_Ids.UI_BACKGROUND_100, ICStorageTargetTypes.EraseProcess, -1, out reply));
            // An erase sent with the information step fails, and the reply carries an error.
            Assert.True(Failed(reply));
            // SMART and erase use the drives of the last information request: none yet, then no drive 5.
            Assert.False(Send(UI_Ids.UI_BACKGROUND_100, ICStorageTargetTypes.SmartInterface, 0, out reply));
            Assert.True(Failed(reply));
            Drives();
            Assert.False(Send(UI_Ids.UI_BACKGROUND_200, ICStorageTargetTypes.EraseProcess, 5, out reply));
            // Drive 5 is absent, so the erase fails, but the reply still reports "Error":null.
            Assert.False(Failed(reply));
        }
    }
}
