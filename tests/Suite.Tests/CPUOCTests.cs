/*
 * Drives CPUOC's CPU class through YccDrvv3.dll and reads back the package power limits it leaves
 * in MSR 0x610. Limits takes PL1 from bits 0–14 and PL2 from bits 32–46, keeps the time-window
 * bits 17–23 raw, and checks that the 8 bytes mapped at 0xFEDC59A0 equal the MSR value. Cpu fills
 * the shared ComHeader.ComData with the CPU type and BIOS model before each CPU is built, so the
 * model chooses the limit table.
 */
using System;
using System.Runtime.InteropServices;
using CPUOC;
using Xunit;

namespace Suite.Tests
{
    public class CPUOCTests
    {
        // Read the CPU of the YccDrvv3.dll stand-in back.
        [DllImport("YccDrvv3.dll")]
        private static extern uint ReadMSR(uint idx, out ulong data);
        [DllImport("YccDrvv3.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MapMemEx(ulong address, ulong length);

        // Power limits of MSR 0x610 in watts (units of 1/8 W), and whether the mapped copy holds the same value.
        private static (double pl1, double pl2, ulong tau, bool mirrored) Limits()
        {
            ReadMSR(0x610, out ulong msr);
            bool mirrored = (ulong)Marshal.ReadInt64(MapMemEx(0xFEDC59A0, 8)) == msr;
            // For example, PL1 55 W is 440 in bits 0–14 and PL2 130 W is 1040 in bits 32–46.
            return ((msr & 0x7FFF) / 8.0, ((msr >> 32) & 0x7FFF) / 8.0, msr & 0xFE0000, mirrored);
        }

        private static CPU Cpu(string model)
        {
            ComHeader.ComData.CpuType = "i7";
            ComHeader.ComData.sBiosModelName = model;
            return new CPU();
        }

        [Fact]
        public void OC_writes_the_stage_limits_of_the_cpu_type()
        {
            string stage = "stage7";
            Cpu("AORUS 16X ASG").OC(ref stage);
            // TAU 56 s = 1.75 * 2^15 time units: selector 0x60, exponent 15.
            Assert.Equal((55.0, 130.0, 0x6FUL << 17, true), Limits());
        }

        [Fact]
        public void Gen2Oc_picks_the_fan_mode_and_gpu_row_and_leaves_limits_for_an_unknown_mode()
        {
            CPU cpu = Cpu("AORUS 16X ASG");
            cpu.Gen2Oc(0, true, 1);
            // Fan mode 0 with the flag set and row 1 must give 28 W and 81 W. The mode-4 call
            // after it must then leave both values unchanged.
            Assert.Equal((28.0, 81.0), (Limits().pl1, Limits().pl2));
            cpu.Gen2Oc(4, false, 0);
            Assert.Equal((28.0, 81.0), (Limits().pl1, Limits().pl2));
        }

        [Fact]
        public void Gate_reads_the_tj_of_each_fan_mode_and_an_unknown_model_has_no_profile()
        {
            Assert.Equal(new[] { 75, 85, 90, 95 }, Cpu("AORUS 17X AZF").Gate());
            // A model with no profile is expected to make Gate throw ArgumentNullException rather
            // than return an empty array.
            Assert.Throws<ArgumentNullException>(() => Cpu("No Such Model").Gate());
        }
    }
}
