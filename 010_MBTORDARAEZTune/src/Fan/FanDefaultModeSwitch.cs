/*
 * Chooses default smart fan levels for the CPU fan and the system fans from the processor that
 * ProcessorInterpretor reports. The defaults are Auto for the CPU fan and Manual for system fans.
 * An AMD processor whose signature parses to an AM4 socket gets Manual for both instead. The
 * choice is made once, in the constructor, and exposed through settable properties on a shared
 * instance created at first use.
 */
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.Processor.Amd;
using Norrano.Processor;

namespace MB.TORDARA.EZTune.Fan
{
    class FanDefaultModeSwitch
    {
        private static FanDefaultModeSwitch m_instance;
        
        public FanDefaultModeSwitch()
        {
            ProcessorVendors tempVendorID = ProcessorVendors.Intel;
            uint tempCPUSignature = 0;
            SmartFanLevels tempCpuLevel = SmartFanLevels.Auto;
            SmartFanLevels tempSystemLevel = SmartFanLevels.Manual;
            CpuLevel = SmartFanLevels.Auto;
            SystemLevel = SmartFanLevels.Manual;

            ProcessorInterpretor.GetManuature(out tempVendorID, out tempCPUSignature);

            // Only an AMD vendor takes this branch; every other vendor keeps the Auto/Manual
            // default.
            if (tempVendorID != ProcessorVendors.Intel &&
                tempVendorID == ProcessorVendors.Amd)
            {
                ToMode4AmdPlatform(tempCPUSignature, out tempCpuLevel, out tempSystemLevel);
            }
            else
            {
                tempCpuLevel = SmartFanLevels.Auto;
                tempSystemLevel = SmartFanLevels.Manual;
            }

            CpuLevel = tempCpuLevel;
            SystemLevel = tempSystemLevel;
        }

        public static FanDefaultModeSwitch Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new FanDefaultModeSwitch();

                return m_instance;
            }
        }

        public SmartFanLevels CpuLevel { get; set; }
        public SmartFanLevels SystemLevel { get; set; }

        private void ToMode4AmdPlatform(uint cpuSignature, out SmartFanLevels pCpuFanMode, out SmartFanLevels pSystemFanMode)
        {
            AmdCodeNames tempCodeName = AmdCodeNames.Zen;
            AmdSocketTypes tempSocketType = AmdSocketTypes.AM3r2;

            pCpuFanMode = SmartFanLevels.Auto;
            pSystemFanMode = SmartFanLevels.Manual;

            // A zero signature keeps the defaults without parsing.
            if (cpuSignature == 0)
                return;

            AmdCPUParser.ToCodeName(cpuSignature, out tempCodeName, out tempSocketType);

            if (tempSocketType == AmdSocketTypes.Am4)
            {
                pCpuFanMode = SmartFanLevels.Manual;
                pSystemFanMode = SmartFanLevels.Manual;
            }
        }
    }
}
