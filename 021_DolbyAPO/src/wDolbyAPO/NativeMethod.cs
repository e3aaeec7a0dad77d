/*
 * Declares the rpclib.dll entry points for the Dolby profile and equalizer calls; only GetDolbyGEQ
 * sets Cdecl.
 */
using System.Runtime.InteropServices;

namespace wDolbyAPO {
    internal class NativeMethod {
        [DllImport("rpclib.dll", EntryPoint = "SetDolbyProfile")]
        public static extern bool SetDolbyProfile(int mainPfile, int subPfile);
        [DllImport("rpclib.dll", EntryPoint = "GetDolbyProfile")]
        public static extern bool GetDolbyProfile(ref int main, ref int sub);
        [DllImport("rpclib.dll", EntryPoint = "GetDolbyGEQ",
            CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDolbyGEQ(int eq, int[] levels);
        [DllImport("rpclib.dll", EntryPoint = "SetDolbyGEQ")]
        public static extern bool SetDolbyGEQ(int type);
    }
}
