namespace ucNotebook.Service
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Physical memory from the system's performance counters (psapi GetPerformanceInfo).
    /// </summary>
    public static class PerformanceInfo
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct PerformanceInformation
        {
            public int Size;
            public IntPtr CommitTotal;
            public IntPtr CommitLimit;
            public IntPtr CommitPeak;
            public IntPtr PhysicalTotal;
            public IntPtr PhysicalAvailable;
            public IntPtr SystemCache;
            public IntPtr KernelTotal;
            public IntPtr KernelPaged;
            public IntPtr KernelNonPaged;
            public IntPtr PageSize;
            public int HandlesCount;
            public int ProcessCount;
            public int ThreadCount;
        }

        [DllImport("psapi.dll", SetLastError = true)]
        private static extern bool GetPerformanceInfo(out PerformanceInformation info, int size);

        /// <summary>
        /// Pages times page size, in MiB; -1 when the counters cannot be read.
        /// </summary>
        private static long InMiB(Func<PerformanceInformation, IntPtr> pages)
        {
            PerformanceInformation pi;
            if (GetPerformanceInfo(out pi, Marshal.SizeOf(typeof(PerformanceInformation))))
            {
                return pages(pi).ToInt64() * pi.PageSize.ToInt64() / 1048576;
            }
            return -1;
        }

        public static long GetPhysicalAvailableMemoryInMiB()
        {
            return InMiB(pi => pi.PhysicalAvailable);
        }

        public static long GetTotalMemoryInMiB()
        {
            return InMiB(pi => pi.PhysicalTotal);
        }
    }
}
