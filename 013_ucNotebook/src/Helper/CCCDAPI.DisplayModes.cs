using System;
using SharpDX.DXGI;

namespace ucNotebook.Helper
{
    internal partial class CCCDAPI
    {
        /// <summary>
        /// The display modes (resolution and refresh rate) of the output named deviceName
        /// (\\.\DISPLAYn), from DXGI. The list is empty when no adapter has that output; the
        /// result says whether it was found. The window handle is not needed by DXGI.
        /// </summary>
        public static bool GetDisplayModeList(IntPtr hWnd, out ModeDescription[] modelist, string deviceName)
        {
            modelist = new ModeDescription[0];
            try
            {
                using (Factory1 factory = new Factory1())
                {
                    foreach (Adapter1 adapter in factory.Adapters1)
                    {
                        foreach (Output output in adapter.Outputs)
                        {
                            if (output.Description.DeviceName == deviceName)
                            {
                                modelist = output.GetDisplayModeList(Format.B8G8R8A8_UNorm, DisplayModeEnumerationFlags.Interlaced);
                                return true;
                            }
                            output.Dispose();
                        }
                        adapter.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Loggin.Save_to_Log("[NB]GetDisplayModeList", ex.Message);
            }
            return false;
        }
    }
}
