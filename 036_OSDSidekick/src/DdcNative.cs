/*
 * Wraps several native libraries and four monitor hub classes behind one static API for reading
 * and changing monitor settings. The DllImport block declares Cdecl entry points in MouseDPILib,
 * CMCtl, IGO and MFCCPU, plus the Win32 hotkey pair from user32. Nearly every other method takes a
 * Monitor_Handle and branches on its index: 1 goes to RTK_HUB, 0, 3 and 6 go to VIA_HUB, 2 goes to
 * Gen_HUB, and 5 goes to HDMI_LIB.MS_HUB where a branch for it exists. The method then copies the
 * handle into that hub's own handle type with a HandleConvert method and forwards the call; an
 * index with no branch does nothing, and getters then return 0. Bulk reads return hub structs that
 * CopyStruct reinterprets as this class's UI_Value by raw memory layout, and the DASH on and off
 * calls also start or stop a Windows service named MSIV before sending their hub command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Management;
using System.Diagnostics;
using System.ServiceProcess;
namespace OSDSidekick
{
    public class DdcNative
    {
        /// <summary>
        /// Cdecl imports from MouseDPILib.dll. dpi_support_func calls dllexp_InitialMouseDPI before
        /// dllexp_SupportMouseDPI, so the library is set up before it is queried. The UInt32 status
        /// values come back untouched for the caller to read.
        /// </summary>
        [DllImport("MouseDPILib.dll", EntryPoint = "dllexp_InitialMouseDPI", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 dllexp_InitialMouseDPI();
        /// <summary>
        /// bSupportDPI points at a managed bool, which occupies one byte, so the native side may
        /// write only a single byte through it. The caller needs an unsafe context and an address
        /// that cannot move during the call, such as a stack local.
        /// </summary>
        [DllImport("MouseDPILib.dll", EntryPoint = "dllexp_SupportMouseDPI", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe UInt32 dllexp_SupportMouseDPI(bool* bSupportDPI);
        /// <summary>
        /// Both int pointers must address writable ints that stay in place for the whole call. The
        /// UInt32 result is returned unchanged.
        /// </summary>
        [DllImport("MouseDPILib.dll", EntryPoint = "dllexp_GetMouseDPI", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe UInt32 dllexp_GetMouseDPI(int* iMouseDPIX, int* iMouseDPIY);
        /// <summary>
        /// Win32 RegisterHotKey registers a system-wide key combination for the window hWnd under
        /// the caller's id, and the window then receives WM_HOTKEY messages. fsModifiers takes MOD_
        /// flags and vk takes a virtual-key code. It returns false if the combination is already
        /// registered elsewhere.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterHotKey")]
        public static extern Boolean RegisterHotKey(IntPtr hWnd, Int32 id, UInt32 fsModifiers, UInt32 vk);
        /// <summary>
        /// Removes a hotkey that RegisterHotKey added. It needs the same hWnd and id pair that was
        /// used to register it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey")]
        public static extern Boolean UnregisterHotKey(IntPtr hWnd, Int32 id);
        /// <summary>
        /// Cdecl imports from CMCtl.dll. The UInt32 results of dllexp_LibInitial and the register
        /// calls pass through as returned. dllexp_ExitLib returns nothing, so managed code cannot
        /// see whether shutdown worked.
        /// </summary>
        [DllImport("CMCtl.dll", EntryPoint = "dllexp_LibInitial", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 dllexp_LibInitial();
        [DllImport("CMCtl.dll", EntryPoint = "dllexp_ExitLib", CallingConvention = CallingConvention.Cdecl)]
        public static extern void dllexp_ExitLib();
        /// <summary>
        /// Reg is a single byte, so register numbers 0 to 255 can be addressed. The value comes
        /// back widened to UInt32.
        /// </summary>
        [DllImport("CMCtl.dll", EntryPoint = "dllexp_GetRegValue", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 dllexp_GetRegValue(Byte Reg);
        /// <summary>
        /// pData is passed by value as a 16-bit number, not as a pointer, so a value above 65535
        /// cannot be sent through this import.
        /// </summary>
        [DllImport("CMCtl.dll", EntryPoint = "dllexp_SetRegValue", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 dllexp_SetRegValue(Byte Reg, UInt16 pData);

        /// <summary>
        /// Cdecl imports from IGO.dll. Their bool results use default interop marshaling as a
        /// 4-byte Win32 BOOL, so any non-zero native return reads as true.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_Check", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_Check();

        /// <summary>
        /// on_off is a plain int, and this class adds no check that it is 0 or 1. The getter below
        /// returns the native int as is.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_ANC_OnOff", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_ANC_OnOff(int on_off);

        [DllImport("IGO.dll", EntryPoint = "IGO_ANC_OnOff_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_ANC_OnOff_Get();

        /// <summary>
        /// IGO_VOICE_STR and the two LEVEL setters share one shape: an int level goes in and a bool
        /// comes out. Each has a matching _Get that returns an int.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_VOICE_STR", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_VOICE_STR(int level);


        [DllImport("IGO.dll", EntryPoint = "IGO_VOICE_STR_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_VOICE_STR_Get();


        [DllImport("IGO.dll", EntryPoint = "IGO_LEVEL_INT", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_LEVEL_INT(int level);
        [DllImport("IGO.dll", EntryPoint = "IGO_LEVEL_INT_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_LEVEL_INT_Get();
        [DllImport("IGO.dll", EntryPoint = "IGO_LEVEL_EXT", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_LEVEL_EXT(int level);
        [DllImport("IGO.dll", EntryPoint = "IGO_LEVEL_EXT_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_LEVEL_EXT_Get();
      
        /// <summary>
        /// IGO_FLASH_OP returns an int rather than a bool, so its result is a code for the caller
        /// to read, not a plain success flag.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_FLASH_OP", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_FLASH_OP(int val);
        /// <summary>
        /// IGO_MIC_TYPE_Get has no setter among these imports. Its int result is not interpreted
        /// anywhere in this class.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_MIC_TYPE_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_MIC_TYPE_Get();
        /// <summary>
        /// IGO_UL_TX_EN_Get returns an int, while IGO_UL_TX_EN_Set takes an int named in_ext and
        /// returns bool.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "IGO_UL_TX_EN_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IGO_UL_TX_EN_Get();
        [DllImport("IGO.dll", EntryPoint = "IGO_UL_TX_EN_Set", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IGO_UL_TX_EN_Set(int in_ext);
        /// <summary>
        /// CloseDevice binds IGO.dll's export of that exact name. This class keeps no open or
        /// closed flag, so the order of open and close calls is left to the callers.
        /// </summary>
        [DllImport("IGO.dll", EntryPoint = "CloseDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CloseDevice();



        /// <summary>
        /// FreqOSD from MFCCPU.dll takes no arguments. Its int result is returned straight from
        /// native code.
        /// </summary>
        [DllImport("MFCCPU.dll", EntryPoint = "FreqOSD", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FreqOSD();
       


        //------------------------------------------------------------
        // VIA
        //------------------------------------------------------------

        public static unsafe List<IntPtr> GET_VIA_USB_Device(UInt16 VID, UInt16 PID)
        {
            // Copies a native, zero-terminated array of device handles into a managed list.
            // Check_VIA_USB_Device returns a pointer to IntPtr entries. For the entries h1, h2, 0
            // the list ends up holding h1 and h2, and a zero first entry gives an empty list.
            List<IntPtr> monitor_list = new List<IntPtr>();
            // Points into memory owned by the native side. It is only read here and is not
            // released.
            IntPtr* pmonitor;
            int counter = 0;
            pmonitor = VIA_HUB.Check_VIA_USB_Device(VID, PID);
            // The loop has no bound other than the zero entry, so the native array must end with
            // one.
            for (; pmonitor[counter] != (IntPtr)0; counter++)
            {
                monitor_list.Add(pmonitor[counter]);
            }
            return monitor_list;
        }
        /// <summary>
        /// Runs the same zero-terminated copy as GET_VIA_USB_Device, but the lookup passes the
        /// fixed numbers 8457 and 34950 to Check_VIA_USB_Device. Each non-zero entry up to the
        /// terminator becomes one list element, in native order.
        /// </summary>
        public static unsafe List<IntPtr> GET_MTK_USB_Device(UInt16 VID, UInt16 PID)
        {
            List<IntPtr> monitor_list = new List<IntPtr>();
            IntPtr* pmonitor;
            int counter = 0;
            pmonitor = VIA_HUB.Check_VIA_USB_Device(8457, 34950);
            for (; pmonitor[counter] != (IntPtr)0; counter++)
            {
                monitor_list.Add(pmonitor[counter]);
            }
            return monitor_list;
        }
        /// <summary>
        /// Runs the same copy loop with the fixed numbers 8457 and 34948. It differs from
        /// GET_MTK_USB_Device only in the second number, so the two lists come from separate
        /// lookups in VIA_HUB.
        /// </summary>
        public static unsafe List<IntPtr> GET_RTK_USB_Device(UInt16 VID, UInt16 PID)
        {
            List<IntPtr> monitor_list = new List<IntPtr>();
            IntPtr* pmonitor;
            int counter = 0;
            pmonitor = VIA_HUB.Check_VIA_USB_Device(8457, 34948);
            for (; pmonitor[counter] != (IntPtr)0; counter++)
            {
                monitor_list.Add(pmonitor[counter]);
            }
            return monitor_list;
        }


        //------------------------------------------------------------
        // DPI
        //------------------------------------------------------------

        public static unsafe bool dpi_support_func()
        {
            // Sets up the mouse DPI library and then asks whether DPI is supported. Any exception,
            // including a missing MouseDPILib.dll or entry point, is caught and the method answers
            // false. A load failure therefore looks the same to the caller as no support.
            try
            {
                bool dpiSupport;
                DdcNative.dllexp_InitialMouseDPI();
                // Preset to false so that a native call which never writes the flag still yields
                // false.
                dpiSupport = false;
                // A stack local's address cannot move, so passing &dpiSupport needs no pinning.
                DdcNative.dllexp_SupportMouseDPI(&dpiSupport);
                return dpiSupport;
            }
            catch
            {
            }
            // Reached only after an exception was caught above.
            return false;
        }
        //------------------------------------------------------------
        // VIA  HALDE
        //------------------------------------------------------------

        public static VIA_HUB.Monitor_Handle HandleConvertVIA(Monitor_Handle m_handle)
        {
            // Builds VIA_HUB's own handle struct from the shared one by copying all six fields,
            // MS_Handle included. The two types differ even though their fields match, so the
            // dispatch methods build one of these before each VIA_HUB call. The hub works on this
            // new copy, and the caller's handle is left as it was.
            VIA_HUB.Monitor_Handle handle = new VIA_HUB.Monitor_Handle();
            handle.index = m_handle.index;
            handle.MTK = m_handle.MTK;
            handle.Realtek = m_handle.Realtek;
            handle.VIA = m_handle.VIA;
            handle.Genesys = m_handle.Genesys;
            handle.MS_Handle = m_handle.MS_Handle;
            return handle;
        }
  
        //------------------------------------------------------------
        // RTK HALDE
        //------------------------------------------------------------

        public static RTK_HUB.Monitor_Handle HandleConvertRTK(Monitor_Handle m_handle)
        {
            // Copies index, MTK, Realtek, VIA and Genesys into RTK_HUB's handle type. MS_Handle is
            // not among the copied fields, so the RTK path never receives it.
            RTK_HUB.Monitor_Handle handle = new RTK_HUB.Monitor_Handle();
            handle.index = m_handle.index;
            handle.MTK = m_handle.MTK;
            handle.Realtek = m_handle.Realtek;
            handle.VIA = m_handle.VIA;
            handle.Genesys = m_handle.Genesys;


            return handle;
        }
        //------------------------------------------------------------
        // Genesys HALDE
        //------------------------------------------------------------

        public static Gen_HUB.Monitor_Handle HandleConvertGen(Monitor_Handle m_handle)
        {
            // Copies the same five fields as HandleConvertRTK into Gen_HUB's handle type, leaving
            // MS_Handle out. The result is a new struct, so the Genesys path cannot alter the
            // caller's handle.
            Gen_HUB.Monitor_Handle handle = new Gen_HUB.Monitor_Handle();
            handle.index = m_handle.index;
            handle.MTK = m_handle.MTK;
            handle.Realtek = m_handle.Realtek;
            handle.VIA = m_handle.VIA;
            handle.Genesys = m_handle.Genesys;
            return handle;
        }
        //------------------------------------------------------------
        // HDMI HALDE
        //------------------------------------------------------------

        public static HDMI_LIB.MS_HUB.Monitor_Handle HandleConvertHDMI(Monitor_Handle m_handle)
        {
            // Copies all six fields into the handle type of HDMI_LIB.MS_HUB. Along with
            // HandleConvertVIA, it is one of the two converters that carry MS_Handle across.
            HDMI_LIB.MS_HUB.Monitor_Handle handle = new HDMI_LIB.MS_HUB.Monitor_Handle();
            handle.index = m_handle.index;
            handle.MTK = m_handle.MTK;
            handle.Realtek = m_handle.Realtek;
            handle.VIA = m_handle.VIA;
            handle.Genesys = m_handle.Genesys;
            handle.MS_Handle = m_handle.MS_Handle;
            return handle;
        }

        //------------------------------------------------------------
        // Get Static Value from HUBs
        //------------------------------------------------------------
        public static ushort GetLocalDimming(Monitor_Handle m_handle, int DDC_Type)
        {
            // Reads the local dimming value from the hub that index selects. Index 5 is answered
            // with 0 without calling HDMI_LIB.MS_HUB, and so is any index with no branch, such as
            // 4. A 0 result therefore cannot be told apart from an unsupported path.
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetLocalDimming(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret =VIA_HUB .GetLocalDimming(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB . GetLocalDimming(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3||m_handle.index == 6)
            {
                ret = VIA_HUB.GetLocalDimming(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                // Index 5 is matched here only to keep the initial 0. Without this branch the
                // result would be the same, because ret already holds 0.
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Unlike GetLocalDimming, index 5 does query HDMI_LIB.MS_HUB here. Only indices with no
        /// branch, such as 4, fall back to the initial 0.
        /// </summary>
        public static ushort GetOverClock(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetOverClock(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetOverClock(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetOverClock(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetOverClock(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = HDMI_LIB.MS_HUB.GetOverClock(HandleConvertHDMI(m_handle));
            }
            return ret;
        }
        /// <summary>
        /// Index 5 returns 0 without any library call, so on that path this value reads as 0
        /// whatever the monitor holds.
        /// </summary>
        public static ushort GetLightEnhance(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetLightEnhance(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetLightEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetLightEnhance(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetLightEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Routed like GetLightEnhance, with four hub paths and 0 for index 5 or an unmatched
        /// index. Each call reads the hub again, because nothing is cached in this class.
        /// </summary>
        public static ushort GetColorEnhance(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetColorEnhance(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetColorEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetColorEnhance(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetColorEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Uses the same routing. For any index outside 0, 1, 2, 3 and 6, the ushort stays at its
        /// initial 0.
        /// </summary>
        public static ushort GetDarkEnhance(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetDarkEnhance(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetDarkEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetDarkEnhance(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetDarkEnhance(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// First of the per-channel saturation and hue getters for R, G, B, C, M and Y. Each one
        /// reaches RTK_HUB, VIA_HUB or Gen_HUB and returns 0 for index 5, so on the HDMI path these
        /// values show as 0.
        /// </summary>
        public static ushort GetRSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetRSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetRSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetRSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetRSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Hue counterpart of GetRSaturation, with the same routing. The hub's ushort is returned
        /// without scaling or clamping.
        /// </summary>
        public static ushort GetRHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetRHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetRHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetRHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetRHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Green saturation read. Indices 3 and 6 make the same VIA_HUB call as index 0, each
        /// through a fresh HandleConvertVIA copy.
        /// </summary>
        public static ushort GetGSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetGSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetGSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetGSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetGSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Green hue read. Only index decides the path, and none of the other handle fields are
        /// checked before the call.
        /// </summary>
        public static ushort GetGHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetGHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetGHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetGHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetGHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Blue saturation read, with the same fallback of 0 for index 5 and for unmatched indices.
        /// </summary>
        public static ushort GetBSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetBSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetBSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetBSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetBSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Blue hue read. The result goes back exactly as the chosen hub returns it.
        /// </summary>
        public static ushort GetBHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetBHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetBHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetBHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetBHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Saturation for the C channel, with the same four routes and the same 0 fallback.
        /// </summary>
        public static ushort GetCSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetCSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetCSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetCSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetCSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Hue for the C channel, routed like GetCSaturation.
        /// </summary>
        public static ushort GetCHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetCHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetCHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetCHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetCHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Saturation for the M channel. The value is read fresh from the hub on each call.
        /// </summary>
        public static ushort GetMSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetMSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetMSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetMSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetMSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Hue for the M channel, routed like the other channel getters.
        /// </summary>
        public static ushort GetMHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetMHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetMHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetMHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetMHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Saturation for the Y channel. Its hue partner, GetYHue, comes after SetRotate.
        /// </summary>
        public static ushort GetYSaturation(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetYSaturation(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetYSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetYSaturation(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetYSaturation(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Reads rotation from the chosen hub. Index 5 answers 0 with no call, and SetRotate below
        /// has no index 5 branch either, so rotation is handled only on the four non-HDMI paths.
        /// </summary>
        public static ushort GetRotate(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetRotate(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetRotate(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetRotate(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetRotate(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Sends the one-byte rotation value x to the chosen hub. Index 5 and any unmatched index
        /// send nothing. The method returns void, so the caller gets no sign that nothing was sent.
        /// </summary>
        public static void SetRotate(Monitor_Handle m_handle,byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRotate(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRotate(HandleConvertVIA(m_handle),x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRotate(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRotate(HandleConvertVIA(m_handle),x);
            }
            
        }
            /// <summary>
            /// Hue for the Y channel, with the same four hub routes and the same 0 for index 5.
            /// </summary>
            public static ushort GetYHue(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetYHue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetYHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetYHue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetYHue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }    

        //------------------------------------------------------------
        // Send  Get from HUBs
        //------------------------------------------------------------

        public static void SetCPU_Temp(Monitor_Handle m_handle,double x)
        {
            // Pushes a CPU temperature to the chosen hub. The double goes through unconverted, so
            // any rounding or unit handling happens in the hub class. This group of CPU, GPU and
            // mouse setters has no index 5 branch, so on that path the value is dropped.
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPU_Temp(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPU_Temp(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPU_Temp(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPU_Temp(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends CPU frequency as a double, routed like SetCPU_Temp. Nothing is sent for index 5 or
        /// for an unmatched index.
        /// </summary>
        public static void SetCPU_Freq(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPU_Freq(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPU_Freq(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPU_Freq(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPU_Freq(HandleConvertVIA(m_handle), x);
            }

        }
        /// <summary>
        /// Sends the CPU fan value as a double. The four hub routes match the other CPU setters.
        /// </summary>
        public static void SetCPU_Fan(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPU_Fan(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPU_Fan(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPU_Fan(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPU_Fan(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends CPU usage as a double with no clamping here. A caller's 37.5, for example, reaches
        /// the hub as 37.5.
        /// </summary>
        public static void SetCPU_Usage(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPU_Usage(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPU_Usage(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPU_Usage(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPU_Usage(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Unlike the CPU and GPU setters, the mouse DPI goes out as an int. A value such as 1600
        /// therefore reaches the hub exactly, with no fractional part involved.
        /// </summary>
        public static void SetMouse_DPI(Monitor_Handle m_handle, int x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMouse_DPI(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMouse_DPI(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMouse_DPI(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMouse_DPI(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends GPU temperature as a double, with the same routing as the CPU group.
        /// </summary>
        public static void SetGPU_Temp(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPU_Temp(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPU_Temp(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPU_Temp(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPU_Temp(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends GPU frequency as a double. There is no index 5 branch, so the HDMI path ignores
        /// it.
        /// </summary>
        public static void SetGPU_Freq(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPU_Freq(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPU_Freq(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPU_Freq(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPU_Freq(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the GPU fan value as a double, routed to one of the four hub paths.
        /// </summary>
        public static void SetGPU_Fan(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPU_Fan(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPU_Fan(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPU_Fan(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPU_Fan(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends GPU usage as a double. For an unmatched index the call does nothing and raises no
        /// error.
        /// </summary>
        public static void SetGPU_Usage(Monitor_Handle m_handle, double x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPU_Usage(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPU_Usage(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPU_Usage(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPU_Usage(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Brightness does reach index 5, through HDMI_LIB.MS_HUB. The byte parameter limits the
        /// value to 0 to 255 before any hub sees it.
        /// </summary>
        public static void SetBrightness(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetBrightness(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetBrightness(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetBrightness(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetBrightness(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetBrightness(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Reads brightness from any of the five paths. For an index with no branch the initial 0
        /// comes back, which is also a valid brightness reading.
        /// </summary>
        public static UInt16 GetBrightness(Monitor_Handle m_handle)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetBrightness(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetBrightness(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetBrightness(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetBrightness(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetBrightness(HandleConvertHDMI(m_handle));
            }
            return temp;
        }

        /// <summary>
        /// Sends sharpness as a byte on all five paths, including HDMI_LIB.MS_HUB for index 5.
        /// </summary>
        public static void SetSharpness(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSharpness(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSharpness(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSharpness(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSharpness(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSharpness(HandleConvertHDMI(m_handle), x);
            }

        }
        /// <summary>
        /// Sends color temperature as a byte. The byte is a code the caller chooses, and it is
        /// passed on without translation.
        /// </summary>
        public static void SetColorTemperature(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetColorTemperature(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetColorTemperature(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetColorTemperature(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetColorTemperature(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetColorTemperature(HandleConvertHDMI(m_handle), x);
            }

        }
        /// <summary>
        /// Sends the gamma setting as a byte on all five paths. There is no range check beyond the
        /// byte type itself.
        /// </summary>
        public static void SetGamma(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamma(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamma(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamma(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamma(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamma(HandleConvertHDMI(m_handle), x);
            }

        }
        /// <summary>
        /// Sends color vibrance as a byte. Index 5 goes through HandleConvertHDMI, so MS_Handle
        /// travels with it.
        /// </summary>
        public static void SetColorVibrance(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetColorVibrance(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetColorVibrance(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetColorVibrance(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetColorVibrance(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetColorVibrance(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the overdrive level as a byte on all five paths.
        /// </summary>
        public static void SetOverDrive(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetOverDrive(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetOverDrive(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetOverDrive(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetOverDrive(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetOverDrive(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the low blue light level as a byte. An unmatched index sends nothing and raises no
        /// error.
        /// </summary>
        public static void SetLowBlueLight(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetLowBlueLight(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetLowBlueLight(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetLowBlueLight(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetLowBlueLight(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetLowBlueLight(HandleConvertHDMI(m_handle), x);
            }

        }
        /// <summary>
        /// Turns FreeSync off. ddctype reaches only HDMI_LIB.MS_HUB on index 5, while the four
        /// other paths take just the handle.
        /// </summary>
        public static void SetFreeSyncOFF(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetFreeSyncOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetFreeSyncOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetFreeSyncOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetFreeSyncOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetFreeSyncOFF(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns FreeSync on. As with SetFreeSyncOFF, ddctype matters only on index 5.
        /// </summary>
        public static void SetFreeSyncON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetFreeSyncON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetFreeSyncON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetFreeSyncON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetFreeSyncON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetFreeSyncON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Sends the super resolution level as a byte on all five paths.
        /// </summary>
        public static void SetSuperResolution(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSuperResolution(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSuperResolution(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSuperResolution(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSuperResolution(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSuperResolution(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Switches the PIP/PBP mode to PBP. This group of PIP and PBP calls has no index 5 branch,
        /// so nothing is sent on that path.
        /// </summary>
        public static void SetPIP_PBP2PBP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPIP_PBP2PBP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPIP_PBP2PBP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPIP_PBP2PBP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPIP_PBP2PBP(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Switches the PIP/PBP mode to PIP, routed like SetPIP_PBP2PBP.
        /// </summary>
        public static void SetPIP_PBP2PIP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPIP_PBP2PIP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPIP_PBP2PIP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPIP_PBP2PIP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPIP_PBP2PIP(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns PIP/PBP off. An index outside the four hub routes leaves the monitor untouched.
        /// </summary>
        public static void SetPIP_PBPOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPIP_PBPOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPIP_PBPOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPIP_PBPOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPIP_PBPOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Selects the PBP source with a byte code. What the code means is defined in the hub
        /// classes, not here.
        /// </summary>
        public static void SetPBPSouce(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPSouce(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPSouce(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPSouce(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPSouce(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the PBP display switch as a byte value. There is no index 5 branch.
        /// </summary>
        public static void SetPBPDisplaySW(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPDisplaySW(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPDisplaySW(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPDisplaySW(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPDisplaySW(HandleConvertVIA(m_handle), x);
            }

        }
        /// <summary>
        /// Sends the PBP audio switch variant M. It takes no value argument, so the hub decides
        /// what to send.
        /// </summary>
        public static void SetPBPAudioSW_M(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPAudioSW_M(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPAudioSW_M(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPAudioSW_M(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPAudioSW_M(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends audio switch variant S, the counterpart of SetPBPAudioSW_M.
        /// </summary>
        public static void SetPBPAudioSW_S(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPAudioSW_S(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPAudioSW_S(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPAudioSW_S(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPAudioSW_S(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the audio switch to Main, taking no value. This is a separate hub call from
        /// SetPBPAudioSW_M.
        /// </summary>
        public static void SetPBPAudioSWMain(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPAudioSWMain(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPAudioSWMain(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPAudioSWMain(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPAudioSWMain(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the audio switch to Sub, the partner of SetPBPAudioSWMain.
        /// </summary>
        public static void SetPBPAudioSWSub(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPBPAudioSWSub(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPBPAudioSWSub(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPBPAudioSWSub(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPBPAudioSWSub(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the PIP window size as a byte code on the four non-HDMI paths.
        /// </summary>
        public static void SetPIPSize(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPIPSize(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPIPSize(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPIPSize(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPIPSize(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the PIP window location as a byte code. Index 5 sends nothing.
        /// </summary>
        public static void SetPIPLocation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPIPLocation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPIPLocation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPIPLocation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPIPLocation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the DASH location up command through the chosen hub. No value is passed.
        /// </summary>
        public static void SetDASHLocationUP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetDASHLocationUP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetDASHLocationUP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetDASHLocationUP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetDASHLocationUP(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the DASH location down command through the chosen hub. It is the counterpart of
        /// SetDASHLocationUP.
        /// </summary>
        public static void SetDASHLocationDOWN(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetDASHLocationDOWN(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetDASHLocationDOWN(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetDASHLocationDOWN(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetDASHLocationDOWN(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// The Seltevia location presets do reach index 5, unlike the dashboard location calls above.
        /// </summary>
        public static void SetSelteviaLocationRightBottom(Monitor_Handle m_handle)
        {
            // Sends the right-bottom location preset. Indices 3 and 6 share the VIA_HUB call with
            // index 0.
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationRightBottom(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationRightBottom(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationRightBottom(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationRightBottom(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationRightBottom(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the right-center location preset, routed the same way as the right-bottom one.
        /// </summary>
        public static void SetSelteviaLocationRightCenter(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationRightCenter(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationRightCenter(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationRightCenter(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationRightCenter(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationRightCenter(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the right-top location preset. It takes only the handle and no value.
        /// </summary>
        public static void SetSelteviaLocationRightTop(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationRightTop(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationRightTop(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationRightTop(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationRightTop(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationRightTop(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the left-bottom location preset. An unmatched index sends nothing.
        /// </summary>
        public static void SetSelteviaLocationLeftBottom(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationLeftBottom(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationLeftBottom(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationLeftBottom(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationLeftBottom(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationLeftBottom(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the left-center location preset, routed like the others in this group.
        /// </summary>
        public static void SetSelteviaLocationLeftCenter(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationLeftCenter(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationLeftCenter(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationLeftCenter(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationLeftCenter(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationLeftCenter(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the left-top location preset. Index 5 goes through HandleConvertHDMI, so MS_Handle
        /// is carried along.
        /// </summary>
        public static void SetSelteviaLocationLeftTop(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSelteviaLocationLeftTop(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSelteviaLocationLeftTop(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSelteviaLocationLeftTop(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSelteviaLocationLeftTop(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSelteviaLocationLeftTop(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends contrast as a byte on all five paths.
        /// </summary>
        public static void SetContrast(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetContrast(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetContrast(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetContrast(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetContrast(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetContrast(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Reads contrast from any of the five paths. It returns 0 for an index with no branch.
        /// </summary>
        public static UInt16 GetContrast(Monitor_Handle m_handle)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetContrast(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetContrast(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetContrast(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetContrast(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetContrast(HandleConvertHDMI(m_handle));
            }
            return temp;
        }
        /// <summary>
        /// Reads Black EQ. type is passed only to HDMI_LIB.MS_HUB on index 5, and the other hubs
        /// take the handle alone.
        /// </summary>
        public static UInt16 GetBlackEQ(Monitor_Handle m_handle, int type)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetBlackEQ(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetBlackEQ(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetBlackEQ(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetBlackEQ(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetBlackEQ(HandleConvertHDMI(m_handle), type);
            }
            return temp;
        }
        /// <summary>
        /// Sends Black EQ as a byte on all five paths.
        /// </summary>
        public static void SetBlackEQ(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetBlackEQ(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetBlackEQ(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetBlackEQ(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetBlackEQ(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetBlackEQ(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the AIM on command on all five paths. It takes no value.
        /// </summary>
        public static void SetAIMON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetAIMON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetAIMON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetAIMON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetAIMON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetAIMON(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the AIM off command, the counterpart of SetAIMON.
        /// </summary>
        public static void SetAIMOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetAIMOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetAIMOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetAIMOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetAIMOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetAIMOFF(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Reads the AIM state. ddctype reaches only the index 5 call.
        /// </summary>
        public static UInt16 GetAIM(Monitor_Handle m_handle, int ddctype)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetAIM(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetAIM(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetAIM(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetAIM(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetAIM(HandleConvertHDMI(m_handle), ddctype);
            }
            return temp;
        }
        /// <summary>
        /// Only index 5 has a branch here, reading the DDC version from HDMI_LIB.MS_HUB. Every
        /// other index, including the four hub paths, returns 0.
        /// </summary>
        public static UInt16 GetDDCVer(Monitor_Handle m_handle)
        {
            UInt16 temp = 0;
            if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetDDCVer(HandleConvertHDMI(m_handle));
            }
            return temp;
        }
        /// <summary>
        /// Turns on crosshair style 1. ddctype is used only on the index 5 path.
        /// </summary>
        public static void SetCrosshair1ON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCrosshair1ON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCrosshair1ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCrosshair1ON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCrosshair1ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCrosshair1ON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns on crosshair style 2, routed like style 1.
        /// </summary>
        public static void SetCrosshair2ON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCrosshair2ON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCrosshair2ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCrosshair2ON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCrosshair2ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCrosshair2ON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns on crosshair style 3. The four non-HDMI hubs take no extra argument for it.
        /// </summary>
        public static void SetCrosshair3ON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCrosshair3ON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCrosshair3ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCrosshair3ON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCrosshair3ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCrosshair3ON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns on crosshair style 4, with the same routing as styles 1 to 3.
        /// </summary>
        public static void SetCrosshair4ON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCrosshair4ON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCrosshair4ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCrosshair4ON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCrosshair4ON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCrosshair4ON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns the crosshair off on all five paths. ddctype again matters only for index 5.
        /// </summary>
        public static void SetCrosshairOFF(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCrosshairOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCrosshairOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCrosshairOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCrosshairOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCrosshairOFF(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Reads the refresh display state. ddctype reaches only HDMI_LIB.MS_HUB.
        /// </summary>
        public static UInt16 GetRefreshOn(Monitor_Handle m_handle, int ddctype)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetRefreshOn(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetRefreshOn(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetRefreshOn(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetRefreshOn(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetRefreshOn(HandleConvertHDMI(m_handle), ddctype);
            }
            return temp;
        }
        /// <summary>
        /// Turns the refresh display on. Index 5 also receives ddctype.
        /// </summary>
        public static void SetRefreshON(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRefreshON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRefreshON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRefreshON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRefreshON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetRefreshON(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns the refresh display off, the counterpart of SetRefreshON.
        /// </summary>
        public static void SetRefreshOFF(Monitor_Handle m_handle, int ddctype)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRefreshOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRefreshOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRefreshOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRefreshOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetRefreshOFF(HandleConvertHDMI(m_handle), ddctype);
            }
        }
        /// <summary>
        /// Turns the counter off. The counter calls have no index 5 branch, so nothing is sent on
        /// that path.
        /// </summary>
        public static void SetCounterOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCounterOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCounterOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCounterOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCounterOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Reads the counter value. Index 5 returns 0 because it has no branch here.
        /// </summary>
        public static UInt16 GetCounter_value(Monitor_Handle m_handle)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetCounter_value(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetCounter_value(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetCounter_value(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetCounter_value(HandleConvertVIA(m_handle));
            }
            return temp;
        }
        /// <summary>
        /// Sets the counter value as a byte, 0 to 255. There is no index 5 branch.
        /// </summary>
        public static void SetCounter_value(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCounter_value(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCounter_value(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCounter_value(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCounter_value(HandleConvertVIA(m_handle), value);
            }
        }
        /// <summary>
        /// Turns the counter on, the counterpart of SetCounterOFF.
        /// </summary>
        public static void SetCounterON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCounterON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCounterON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCounterON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCounterON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Starts a game timer from min minutes and sec seconds, each a byte. For example, min 5
        /// and sec 30 go to the hub as the two separate bytes 5 and 30, with no conversion to a
        /// total.
        /// </summary>
        public static void SetGamingTimer(Monitor_Handle m_handle, byte min, byte sec)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimer(HandleConvertRTK(m_handle), min, sec);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimer(HandleConvertVIA(m_handle), min, sec);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimer(HandleConvertGen(m_handle), min, sec);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimer(HandleConvertVIA(m_handle), min, sec);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimer(HandleConvertHDMI(m_handle), min, sec);
            }
        }
        /// <summary>
        /// Turns the game timer off on all five paths.
        /// </summary>
        public static void SetGamingTimerOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimerOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimerOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimerOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimerOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimerOFF(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the timer pause command. SetGamingTimerContinue below sends the matching continue
        /// command.
        /// </summary>
        public static void SetGamingTimerPause(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimerPause(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimerPause(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimerPause(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimerPause(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimerPause(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sets the timer direction to down. The up direction is SetGamingTimerUP.
        /// </summary>
        public static void SetGamingTimerDOWN(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimerDOWN(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimerDOWN(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimerDOWN(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimerDOWN(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimerDOWN(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the continue command that pairs with SetGamingTimerPause.
        /// </summary>
        public static void SetGamingTimerContinue(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimerContinue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimerContinue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimerContinue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimerContinue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimerContinue(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Reads the pause or continue state. Index 5 is queried without a ddctype argument.
        /// </summary>
        public static UInt16 GetGameTimerPauseContinue(Monitor_Handle m_handle)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetGameTimerPauseContinue(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetGameTimerPauseContinue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetGameTimerPauseContinue(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetGameTimerPauseContinue(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetGameTimerPauseContinue(HandleConvertHDMI(m_handle));
            }
            return temp;
        }
        /// <summary>
        /// Reads the timer direction. ddctype reaches only the index 5 call.
        /// </summary>
        public static UInt16 GetTimer_UP_DOWN(Monitor_Handle m_handle, int ddctype)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetTimer_UP_DOWN(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetTimer_UP_DOWN(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetTimer_UP_DOWN(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetTimer_UP_DOWN(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetTimer_UP_DOWN(HandleConvertHDMI(m_handle), ddctype);
            }
            return temp;
        }

        /// <summary>
        /// Sets the timer direction to up, the counterpart of SetGamingTimerDOWN.
        /// </summary>
        public static void SetGamingTimerUP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGamingTimerUP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGamingTimerUP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGamingTimerUP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGamingTimerUP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetGamingTimerUP(HandleConvertHDMI(m_handle));
            }
        }

        /// <summary>
        /// Stops the MSIV Windows service, then sends the DASH off command to the chosen hub.
        /// Service errors, such as a missing service or no right to stop it, are swallowed, so the
        /// hub command is still sent. There is no index 5 branch.
        /// </summary>
        public static void SetDASHOFF(Monitor_Handle m_handle)
        {
            try
            {
                // Opens the service by name on the local machine. Reading Status throws
                // InvalidOperationException if no such service exists, and the empty catch absorbs
                // it.
                ServiceController sc = new ServiceController("MSIV");

                // Stop is issued only while the service is running or starting, because stopping a
                // service that is already stopped throws.
                if (sc.Status.Equals(ServiceControllerStatus.Running) ||
                sc.Status.Equals(ServiceControllerStatus.StartPending))
                {
                    sc.Stop();

                }

                // Waits one second so the stop request can take effect before the second check.
                System.Threading.Thread.Sleep(1000);

                // A second stop attempt, under the same conditions as the first.
                if (sc.Status.Equals(ServiceControllerStatus.Running) ||
                    sc.Status.Equals(ServiceControllerStatus.StartPending))
                {
                    sc.Stop();
                    
                }
            }
            catch { }
            if (m_handle.index == 1)
            {
                RTK_HUB.SetDASHOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetDASHOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetDASHOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetDASHOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Starts an executable with arguments, hidden and without a console window, waits 100 ms
        /// and returns true. It does not wait for the process to exit or check its exit code, so
        /// true means only that Start did not throw.
        /// </summary>
        public static bool RunProcess(string name, string arg)
        {
            Process p = new Process();
            ProcessStartInfo proStartInfo = new ProcessStartInfo();
            proStartInfo.FileName = name;
            proStartInfo.Arguments = arg;
            proStartInfo.CreateNoWindow = true;
            // CreateNoWindow takes effect only when UseShellExecute is false.
            proStartInfo.UseShellExecute = false;
            proStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo = proStartInfo;
            p.Start();
            // A short fixed pause. The child process may still be running when this method
            // returns.
            System.Threading.Thread.Sleep(100);
            return true;
        }
        /// <summary>
        /// Makes sure the MSIV service exists and is running, then sends the DASH on command to the
        /// chosen hub. The service is created through SC.exe, pointing at a msiv.exe that sits
        /// beside this assembly. Errors in the service steps are swallowed, so the hub command is
        /// sent either way. There is no index 5 branch.
        /// </summary>
        public static void SetDASHON(Monitor_Handle m_handle)
        {
            // Full path of this assembly, for example C:\App\Tool.exe.
            string the_program_path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Finds the last backslash, which is at position 6 in C:\App\Tool.exe. Substring(0, 7)
            // then keeps C:\App\, so msiv.exe ends up in the same folder. With no backslash,
            // LastIndexOf returns -1 and the path becomes just msiv.exe.
            int i = the_program_path.LastIndexOf('\\');

            the_program_path = the_program_path.Substring(0, i + 1);
            the_program_path += "msiv.exe";

            // The path is quoted so that SC.exe accepts a folder containing spaces. The binpath=
            // argument is written with one space before the value, as SC.exe requires.
            String command = "create msiv binpath= \"" + the_program_path + "\"";

            try
            {
                // Looks for an installed service whose name equals MSIV. null means it has not
                // been created yet.
                ServiceController service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "MSIV");
                if (service == null)
                {
                    // Registers the service through SC.exe. RunProcess does not wait for SC.exe to
                    // finish, so the one-second pause follows.
                    RunProcess("SC.exe", command);
                    // Gives SC.exe time to register the service before it is opened by name below.
                    System.Threading.Thread.Sleep(1000);
                }

                // Opened by name after the optional creation step. If the service still does not
                // exist, reading Status throws and the catch skips the start.
                ServiceController sc = new ServiceController("MSIV");
                // Start is called only from Stopped or StopPending, because starting a service
                // that is already running throws.
                if (sc.Status.Equals(ServiceControllerStatus.Stopped) ||
                    sc.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    sc.Start();
                }
            }
            catch { }
            if (m_handle.index == 1)
            {
                RTK_HUB.SetDASHON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetDASHON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetDASHON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetDASHON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Reads the DASH on state. Index 5 has no branch and returns 0.
        /// </summary>
        public static ushort GetDASHOn(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetDASHOn(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetDASHOn(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret = Gen_HUB.GetDASHOn(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetDASHOn(HandleConvertVIA(m_handle));
            }
            return ret;
        }
        /// <summary>
        /// Reads the Eagle Eye state. This group has no index 2 branch, so Gen_HUB is never asked
        /// and 0 comes back for that index, while index 5 does reach HDMI_LIB.MS_HUB.
        /// </summary>
        public static ushort GetEagleEye(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetEagleEye(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetEagleEye(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetEagleEye(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = HDMI_LIB.MS_HUB.GetEagleEye(HandleConvertHDMI(m_handle));
            }
            return ret;
        }
        /// <summary>
        /// Turns Eagle Eye on. Index 2 has no branch, so a handle with index 2 sends nothing.
        /// </summary>
        public static void SetEagleEyeON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetEagleEyeON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetEagleEyeON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetEagleEyeON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetEagleEyeON(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Turns Eagle Eye off, routed like SetEagleEyeON.
        /// </summary>
        public static void SetEagleEyeOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetEagleEyeOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetEagleEyeOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetEagleEyeOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetEagleEyeOFF(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Reads the Night Vision state. As with the Eagle Eye calls, index 2 has no branch and
        /// returns 0.
        /// </summary>
        public static ushort GetNightVision(Monitor_Handle m_handle)
        {
            ushort ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetNightVision(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetNightVision(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetNightVision(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = HDMI_LIB.MS_HUB.GetNightVision(HandleConvertHDMI(m_handle));
            }
            return ret;
        }
        /// <summary>
        /// Turns Night Vision on. It reaches RTK_HUB, VIA_HUB and HDMI_LIB.MS_HUB, but not Gen_HUB.
        /// </summary>
        public static void SetNightVisionON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetNightVisionON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetNightVisionON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetNightVisionON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetNightVisionON(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Turns Night Vision off, the counterpart of SetNightVisionON.
        /// </summary>
        public static void SetNightVisionOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetNightVisionOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetNightVisionOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetNightVisionOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetNightVisionOFF(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// The picture mode presets in the _PRISATRO and _GBT groups are plain commands with no value.
        /// Each one reaches all five hub paths.
        /// </summary>
        public static void SetReader_PRISATRO(Monitor_Handle m_handle)
        {
            // Sends the Reader preset of the PRISATRO group. It takes only the handle.
            if (m_handle.index == 1)
            {
                RTK_HUB.SetReader_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetReader_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetReader_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetReader_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetReader_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Standard preset of the PRISATRO group. An unmatched index sends nothing.
        /// </summary>
        public static void SetStandard_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetStandard_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetStandard_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetStandard_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetStandard_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetStandard_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the RTS preset of the PRISATRO group, routed like the Reader preset.
        /// </summary>
        public static void SetRTS_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRTS_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRTS_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRTS_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRTS_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetRTS_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Movie preset of the PRISATRO group. Its GBT counterpart is SetMovie_GBT.
        /// </summary>
        public static void SetMovie_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMovie_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMovie_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMovie_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMovie_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetMovie_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the FPS preset of the PRISATRO group. Its GBT counterpart is SetFPS_GBT.
        /// </summary>
        public static void SetFPS_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetFPS_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetFPS_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetFPS_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetFPS_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetFPS_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the SELTEVIA preset of the PRISATRO group. This picture mode call is separate from
        /// the SetSelteviaLocation calls.
        /// </summary>
        public static void SetSELTEVIA_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetSELTEVIA_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetSELTEVIA_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetSELTEVIA_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetSELTEVIA_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetSELTEVIA_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom1 preset of the PRISATRO group. Custom2 and Custom3 follow with
        /// identical routing.
        /// </summary>
        public static void SetCustom1_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom1_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom1_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom1_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom1_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom1_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom2 preset of the PRISATRO group.
        /// </summary>
        public static void SetCustom2_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom2_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom2_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom2_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom2_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom2_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom3 preset of the PRISATRO group.
        /// </summary>
        public static void SetCustom3_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom3_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom3_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom3_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom3_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom3_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom1 preset of the GBT group, the counterpart of SetCustom1_PRISATRO.
        /// </summary>
        public static void SetCustom1_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom1_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom1_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom1_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom1_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom1_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom2 preset of the GBT group.
        /// </summary>
        public static void SetCustom2_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom2_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom2_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom2_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom2_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom2_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Custom3 preset of the GBT group.
        /// </summary>
        public static void SetCustom3_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCustom3_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCustom3_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCustom3_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCustom3_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetCustom3_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the FPS preset of the GBT group.
        /// </summary>
        public static void SetFPS_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetFPS_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetFPS_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetFPS_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetFPS_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetFPS_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Switches the input to DP. The video input switch calls reach all five paths.
        /// </summary>
        public static void SetInput_DP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetInput_DP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetInput_DP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetInput_DP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetInput_DP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetInput_DP(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Reads the current input. type is passed only to HDMI_LIB.MS_HUB on index 5, and the
        /// returned code is the hub's own, not translated here.
        /// </summary>
        public static UInt16 GetInput(Monitor_Handle m_handle, int type)
        {
            UInt16 temp = 0;
            if (m_handle.index == 1)
            {
                temp = RTK_HUB.GetInput(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                temp = VIA_HUB.GetInput(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                temp = Gen_HUB.GetInput(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                temp = VIA_HUB.GetInput(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                temp = HDMI_LIB.MS_HUB.GetInput(HandleConvertHDMI(m_handle), type);
            }
            return temp;
        }
        /// <summary>
        /// Switches the input to HDMI1, routed like SetInput_DP.
        /// </summary>
        public static void SetInput_HDMI1(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetInput_HDMI1(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetInput_HDMI1(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetInput_HDMI1(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetInput_HDMI1(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetInput_HDMI1(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Switches the input to HDMI2, routed like SetInput_DP.
        /// </summary>
        public static void SetInput_HDMI2(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetInput_HDMI2(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetInput_HDMI2(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetInput_HDMI2(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetInput_HDMI2(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetInput_HDMI2(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Switches the input to TYPEC on all five paths.
        /// </summary>
        public static void SetInput_TYPEC(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetInput_TYPEC(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetInput_TYPEC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetInput_TYPEC(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetInput_TYPEC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetInput_TYPEC(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the audio input as a byte code. Unlike the video input calls, it has no index 5
        /// branch.
        /// </summary>
        public static void SetAudioInput(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetAudioInput(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetAudioInput(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetAudioInput(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetAudioInput(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the Trans value as a byte on all five paths.
        /// </summary>
        public static void SetTrans(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetTrans(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetTrans(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetTrans(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetTrans(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetTrans(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the OSD display time as a byte, so at most 255 of whatever unit the hub uses.
        /// </summary>
        public static void SetOSDDisplayTime(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetOSDDisplayTime(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetOSDDisplayTime(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetOSDDisplayTime(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetOSDDisplayTime(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetOSDDisplayTime(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the LED indicator setting as a byte on all five paths.
        /// </summary>
        public static void SetLEDIndicator(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetLEDIndicator(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetLEDIndicator(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetLEDIndicator(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetLEDIndicator(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetLEDIndicator(HandleConvertHDMI(m_handle), x);
            }

        }
        /// <summary>
        /// Sends the quick switch Up setting as a byte code on all five paths.
        /// </summary>
        public static void SetQuickSWUp(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetQuickSWUp(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetQuickSWUp(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetQuickSWUp(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetQuickSWUp(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetQuickSWUp(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the quick switch Down setting, routed like Up.
        /// </summary>
        public static void SetQuickSWDown(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetQuickSWDown(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetQuickSWDown(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetQuickSWDown(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetQuickSWDown(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetQuickSWDown(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the quick switch Right setting as a byte code.
        /// </summary>
        public static void SetQuickSWRight(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetQuickSWRight(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetQuickSWRight(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetQuickSWRight(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetQuickSWRight(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetQuickSWRight(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends the quick switch Left setting. The four directions are independent calls.
        /// </summary>
        public static void SetQuickSWLeft(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetQuickSWLeft(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetQuickSWLeft(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetQuickSWLeft(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetQuickSWLeft(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetQuickSWLeft(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Turns the mouse DPI title off. This title group has no index 5 branch.
        /// </summary>
        public static void SetMouseDPITitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMouseDPITitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMouseDPITitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMouseDPITitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMouseDPITitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the mouse DPI title on, the counterpart of SetMouseDPITitleOFF.
        /// </summary>
        public static void SetMouseDPITitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMouseDPITitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMouseDPITitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMouseDPITitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMouseDPITitleON(HandleConvertVIA(m_handle));
            }
        }
        public static void SetCPUTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMouseDPITitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMouseDPITitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMouseDPITitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMouseDPITitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the Reader preset of the GBT group.
        /// </summary>
        public static void SetReader_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetReader_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetReader_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetReader_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetReader_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetReader_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Standard preset of the GBT group.
        /// </summary>
        public static void SetStandard_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetStandard_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetStandard_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetStandard_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetStandard_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetStandard_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the RTS preset of the GBT group.
        /// </summary>
        public static void SetRTS_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRTS_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRTS_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRTS_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRTS_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetRTS_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the Movie preset of the GBT group.
        /// </summary>
        public static void SetMovie_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMovie_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMovie_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMovie_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMovie_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetMovie_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the sRGB preset of the GBT group, which reaches index 5 as well.
        /// </summary>
        public static void SetsRGB_GBT(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetsRGB_GBT(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetsRGB_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetsRGB_GBT(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetsRGB_GBT(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetsRGB_GBT(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the sRGB preset of the PRISATRO group.
        /// </summary>
        public static void SetsRGB_PRISATRO(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetsRGB_PRISATRO(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetsRGB_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetsRGB_PRISATRO(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetsRGB_PRISATRO(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetsRGB_PRISATRO(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends value as a byte, 0 to 255, on all five paths. SetG and SetB share the same shape.
        /// </summary>
        public static void SetR(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetR(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetR(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetR(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetR(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetR(HandleConvertHDMI(m_handle), value);
            }
        }
        /// <summary>
        /// Same shape as SetR, with its own hub call.
        /// </summary>
        public static void SetG(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetG(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetG(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetG(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetG(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetG(HandleConvertHDMI(m_handle), value);
            }
        }
        /// <summary>
        /// Same shape again. The three calls are independent, so setting all three takes three
        /// separate hub round trips.
        /// </summary>
        public static void SetB(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetB(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetB(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetB(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetB(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetB(HandleConvertHDMI(m_handle), value);
            }
        }
        /// <summary>
        /// Turns the CPU temperature title off. The CPU and GPU title calls have no index 5 branch.
        /// </summary>
        public static void SetCPUTempTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUTempTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUTempTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUTempTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUTempTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU temperature title on, the counterpart of SetCPUTempTitleOFF.
        /// </summary>
        public static void SetCPUTempTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUTempTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUTempTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUTempTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUTempTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU frequency title off.
        /// </summary>
        public static void SetCPUFreqTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUFreqTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUFreqTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUFreqTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUFreqTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU frequency title on.
        /// </summary>
        public static void SetCPUFreqTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUFreqTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUFreqTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUFreqTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUFreqTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU fan title off.
        /// </summary>
        public static void SetCPUFanTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUFanTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUFanTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUFanTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUFanTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU fan title on.
        /// </summary>
        public static void SetCPUFanTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUFanTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUFanTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUFanTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUFanTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU usage title on. An unmatched index sends nothing.
        /// </summary>
        public static void SetCPUUsageTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUUsageTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUUsageTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUUsageTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUUsageTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the CPU usage title off.
        /// </summary>
        public static void SetCPUUsageTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCPUUsageTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCPUUsageTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCPUUsageTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCPUUsageTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU temperature title off.
        /// </summary>
        public static void SetGPUTempTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUTempTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUTempTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUTempTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUTempTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU temperature title on.
        /// </summary>
        public static void SetGPUTempTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUTempTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUTempTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUTempTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUTempTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU frequency title on.
        /// </summary>
        public static void SetGPUFreqTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUFreqTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUFreqTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUFreqTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUFreqTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU frequency title off.
        /// </summary>
        public static void SetGPUFreqTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUFreqTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUFreqTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUFreqTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUFreqTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU fan title on.
        /// </summary>
        public static void SetGPUFanTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUFanTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUFanTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUFanTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUFanTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU fan title off.
        /// </summary>
        public static void SetGPUFanTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUFanTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUFanTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUFanTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUFanTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU usage title on.
        /// </summary>
        public static void SetGPUUsageTitleON(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUUsageTitleON(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUUsageTitleON(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUUsageTitleON(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUUsageTitleON(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Turns the GPU usage title off, the last of the title calls.
        /// </summary>
        public static void SetGPUUsageTitleOFF(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGPUUsageTitleOFF(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGPUUsageTitleOFF(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGPUUsageTitleOFF(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGPUUsageTitleOFF(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the picture reset on all five paths. No value is passed.
        /// </summary>
        public static void Picture_Reset(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.Picture_Reset(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.Picture_Reset(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.Picture_Reset(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.Picture_Reset(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.Picture_Reset(HandleConvertHDMI(m_handle));
            }
        }
        /// <summary>
        /// Sends the byte x to the four non-HDMI paths. What the number selects is defined in the
        /// hub classes.
        /// </summary>
        public static void SetNumber(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetNumber(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetNumber(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetNumber(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetNumber(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Resets one picture item chosen by the byte x. There is no index 5 branch.
        /// </summary>
        public static void SetPictureSingleReset(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetPictureSingleReset(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetPictureSingleReset(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetPictureSingleReset(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetPictureSingleReset(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends KVM to B. The KVM calls have no index 5 branch.
        /// </summary>
        public static void SetKVM_B(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVM_B(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVM_B(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVM_B(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVM_B(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends KVM to C, the counterpart of SetKVM_B.
        /// </summary>
        public static void SetKVM_C(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVM_C(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVM_C(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVM_C(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVM_C(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends the KVMB input as a byte code.
        /// </summary>
        public static void SetKVMB_Input(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMB_Input(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMB_Input(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMB_Input(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMB_Input(HandleConvertVIA(m_handle), value);
            }

        }
        /// <summary>
        /// Sends the KVMC input as a byte code, the counterpart of SetKVMB_Input.
        /// </summary>
        public static void SetKVMC_Input(Monitor_Handle m_handle, byte value)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMC_Input(HandleConvertRTK(m_handle), value);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMC_Input(HandleConvertVIA(m_handle), value);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMC_Input(HandleConvertGen(m_handle), value);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMC_Input(HandleConvertVIA(m_handle), value);
            }

        }
        /// <summary>
        /// Sets the KVMB input to DP without any value argument.
        /// </summary>
        public static void SetKVMB_Input_DP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMB_Input_DP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMB_Input_DP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMB_Input_DP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMB_Input_DP(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMB input to TYPEC.
        /// </summary>
        public static void SetKVMB_Input_TYPEC(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMB_Input_TYPEC(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMB_Input_TYPEC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMB_Input_TYPEC(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMB_Input_TYPEC(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMB input to HDMI1.
        /// </summary>
        public static void SetKVMB_Input_HDMI1(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMB_Input_HDMI1(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMB_Input_HDMI1(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMB_Input_HDMI1(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMB_Input_HDMI1(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMB input to HDMI2.
        /// </summary>
        public static void SetKVMB_Input_HDMI2(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMB_Input_HDMI2(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMB_Input_HDMI2(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMB_Input_HDMI2(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMB_Input_HDMI2(HandleConvertVIA(m_handle));
            }

        }
        /// <summary>
        /// Sets the KVMC input to DP, mirroring the KVMB calls.
        /// </summary>
        public static void SetKVMC_Input_DP(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMC_Input_DP(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMC_Input_DP(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMC_Input_DP(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMC_Input_DP(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMC input to TYPEC.
        /// </summary>
        public static void SetKVMC_Input_TYPEC(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMC_Input_TYPEC(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMC_Input_TYPEC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMC_Input_TYPEC(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMC_Input_TYPEC(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMC input to HDMI1.
        /// </summary>
        public static void SetKVMC_Input_HDMI1(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMC_Input_HDMI1(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMC_Input_HDMI1(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMC_Input_HDMI1(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMC_Input_HDMI1(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sets the KVMC input to HDMI2.
        /// </summary>
        public static void SetKVMC_Input_HDMI2(Monitor_Handle m_handle)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetKVMC_Input_HDMI2(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetKVMC_Input_HDMI2(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetKVMC_Input_HDMI2(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetKVMC_Input_HDMI2(HandleConvertVIA(m_handle));
            }
        }
        /// <summary>
        /// Sends local dimming as a byte. GetLocalDimming answers 0 for index 5, and this setter
        /// has no index 5 branch at all.
        /// </summary>
        public static void SetLocalDimming(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetLocalDimming(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetLocalDimming(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetLocalDimming(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetLocalDimming(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends overclock as a byte. This one does reach index 5, matching GetOverClock.
        /// </summary>
        public static void SetOverClock(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetOverClock(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetOverClock(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetOverClock(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetOverClock(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 5)
            {
                HDMI_LIB.MS_HUB.SetOverClock(HandleConvertHDMI(m_handle), x);
            }
        }
        /// <summary>
        /// Sends light enhance as a byte on the four non-HDMI paths.
        /// </summary>
        public static void SetLightEnhance(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetLightEnhance(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetLightEnhance(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetLightEnhance(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetLightEnhance(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends color enhance as a byte. There is no index 5 branch.
        /// </summary>
        public static void SetColorEnhance(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetColorEnhance(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetColorEnhance(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetColorEnhance(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetColorEnhance(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends dark enhance as a byte. There is no index 5 branch.
        /// </summary>
        public static void SetDarkEnhance(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetDarkEnhance(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetDarkEnhance(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetDarkEnhance(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetDarkEnhance(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends R saturation as a byte. It is the first of the per-channel setters that mirror the
        /// getters near the top.
        /// </summary>
        public static void SetRSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends R hue as a byte.
        /// </summary>
        public static void SetRHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetRHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetRHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetRHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetRHue(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends G saturation as a byte.
        /// </summary>
        public static void SetGSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends G hue as a byte.
        /// </summary>
        public static void SetGHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetGHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetGHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetGHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetGHue(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends B saturation as a byte.
        /// </summary>
        public static void SetBSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetBSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetBSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetBSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetBSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends B hue as a byte.
        /// </summary>
        public static void SetBHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetBHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetBHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetBHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetBHue(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends C saturation as a byte.
        /// </summary>
        public static void SetCSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends C hue as a byte.
        /// </summary>
        public static void SetCHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetCHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetCHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetCHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetCHue(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends M saturation as a byte.
        /// </summary>
        public static void SetMSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends M hue as a byte.
        /// </summary>
        public static void SetMHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetMHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetMHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetMHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetMHue(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends Y saturation as a byte.
        /// </summary>
        public static void SetYSaturation(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetYSaturation(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetYSaturation(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetYSaturation(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetYSaturation(HandleConvertVIA(m_handle), x);
            }
        }
        /// <summary>
        /// Sends Y hue as a byte, the last of the channel setters.
        /// </summary>
        public static void SetYHue(Monitor_Handle m_handle, byte x)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.SetYHue(HandleConvertRTK(m_handle), x);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.SetYHue(HandleConvertVIA(m_handle), x);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.SetYHue(HandleConvertGen(m_handle), x);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.SetYHue(HandleConvertVIA(m_handle), x);
            }
        }
        
        /// <summary>
        /// Forwards a crosshair preview request to the chosen hub with its arguments unchanged:
        /// style number, byte y, the native pointer little_pic and two ints. Whatever little_pic
        /// points at must stay valid until the hub call returns. There is no index 5 branch.
        /// </summary>
        public static void preview_crosshair(Monitor_Handle m_handle, byte style_number, byte y, IntPtr little_pic, int color_index, int tm_i)
        {
            if (m_handle.index == 1)
            {
                RTK_HUB.preview_crosshair(HandleConvertRTK(m_handle), style_number, y, little_pic, color_index, tm_i);
            }
            else if (m_handle.index == 0)
            {
                VIA_HUB.preview_crosshair(HandleConvertVIA(m_handle), style_number, y, little_pic, color_index, tm_i);
            }
            else if (m_handle.index == 2)
            {
                Gen_HUB.preview_crosshair(HandleConvertGen(m_handle), style_number, y, little_pic, color_index, tm_i);
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                VIA_HUB.preview_crosshair(HandleConvertVIA(m_handle), style_number, y, little_pic, color_index, tm_i);
            }
        }

        //--------------------------------------------
        // Get Dynamic Value from HUBs
        //--------------------------------------------
        public static UInt16 GetCrosshair(Monitor_Handle m_handle, int ddctype)
        {
            // Reads the crosshair state. ddctype is passed only on the index 5 path.
            UInt16 value = 0;
            if (m_handle.index == 1)
            {
                value = RTK_HUB.GetCrosshair(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                value = VIA_HUB.GetCrosshair(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                value = Gen_HUB.GetCrosshair(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                value = VIA_HUB.GetCrosshair(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                value = HDMI_LIB.MS_HUB.GetCrosshair(HandleConvertHDMI(m_handle), ddctype);
            }
            return value;
        }
        /// <summary>
        /// Reads the mouse DPI title state. Index 5 has no branch and returns 0.
        /// </summary>
        public static UInt16 GetMouseDPITitle(Monitor_Handle m_handle)
        {
            UInt16 ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetMouseDPITitle(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret =VIA_HUB.GetMouseDPITitle(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB.GetMouseDPITitle(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetMouseDPITitle(HandleConvertVIA(m_handle));
            }
            return ret;
        }
        /// <summary>
        /// Reads the picture mode code from any of the five paths. It returns 0 for an index with
        /// no branch.
        /// </summary>
        public static UInt16 GetPictureMode(Monitor_Handle m_handle)
        {
            UInt16 value = 0;
            if (m_handle.index == 1)
            {
                value = RTK_HUB.GetPictureMode(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                value = VIA_HUB.GetPictureMode(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                value = Gen_HUB.GetPictureMode(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                value = VIA_HUB.GetPictureMode(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                value = HDMI_LIB.MS_HUB.GetPictureMode(HandleConvertHDMI(m_handle));
            }
            return value;
        }
        /// <summary>
        /// Reads the firmware version. Index 5 is answered with 0 without calling HDMI_LIB.MS_HUB.
        /// </summary>
        public static UInt16 GetFirmwareVer(Monitor_Handle m_handle, int ddctype)
        {
            UInt16 ret = 0;
            if (m_handle.index == 1)
            {
                ret =RTK_HUB.GetFirmwareVer(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetFirmwareVer(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB.GetFirmwareVer(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret =VIA_HUB.GetFirmwareVer(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                // Kept at 0, since this getter makes no HDMI library call on the index 5 path.
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Reads the KVM_BC value. Index 5 gives 0 with no call.
        /// </summary>
        public static UInt16 GetKVM_BC(Monitor_Handle m_handle)
        {
            UInt16 ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetKVM_BC(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret =VIA_HUB.GetKVM_BC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB.GetKVM_BC(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetKVM_BC(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Reads the KVMB input code. Index 5 gives 0.
        /// </summary>
        public static UInt16 GetKVMB_Input(Monitor_Handle m_handle)
        {
            UInt16 ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetKVMB_Input(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret = VIA_HUB.GetKVMB_Input(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB.GetKVMB_Input(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetKVMB_Input(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// Reads the KVMC input code. Index 5 gives 0.
        /// </summary>
        public static UInt16 GetKVMC_Input(Monitor_Handle m_handle)
        {
            UInt16 ret = 0;
            if (m_handle.index == 1)
            {
                ret = RTK_HUB.GetKVMC_Input(HandleConvertRTK(m_handle));
            }
            else if (m_handle.index == 0)
            {
                ret =VIA_HUB.GetKVMC_Input(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 2)
            {
                ret =Gen_HUB.GetKVMC_Input(HandleConvertGen(m_handle));
            }
            else if (m_handle.index == 3 || m_handle.index == 6)
            {
                ret = VIA_HUB.GetKVMC_Input(HandleConvertVIA(m_handle));
            }
            else if (m_handle.index == 5)
            {
                ret = 0;
            }
            return ret;
        }

        //------------------------------------------------------------
        //HIDDLL函数返回结构赋值
        //------------------------------------------------------------
        private static T CopyStruct<T>(ref object boxed)
        {
            // Reinterprets a boxed struct as T by its memory layout. Pinning the box yields the
            // address of its value data, and PtrToStructure reads a T from there. The source must
            // therefore be blittable, or Alloc with Pinned throws ArgumentException, and must
            // match T's field order and size for values to land in the right fields.
            GCHandle pin = GCHandle.Alloc(boxed, GCHandleType.Pinned);
            T ret = (T)Marshal.PtrToStructure(pin.AddrOfPinnedObject(), typeof(T));
            // The pin is released once the copy exists, and ret holds no reference to the boxed
            // object.
            pin.Free();
            return ret;
        }

        /// <summary>
        /// Bulk-reads the current settings into a UI_Value. Hub paths return their own struct,
        /// which CopyStruct reinterprets, while index 5 builds the snapshot field by field in
        /// AssignValues_HDMI. An index with no branch returns an all-zero UI_Value.
        /// </summary>
        public static UI_Value AssignValues5051(Monitor_Handle m_handle, int type)
        {
            UI_Value values = new UI_Value();
            if (m_handle.index == 1)
            {
                // The hub struct is boxed into an object so CopyStruct can pin it.
                object boxed = RTK_HUB.AssignValues5051(HandleConvertRTK(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 0)
            {
                // The VIA paths (0, 3 and 6) wait 300 ms before and after the hub read, adding 600
                // ms to each call. The RTK and Genesys paths have no such wait.
                System.Threading.Thread.Sleep(300);
                object boxed = VIA_HUB.AssignValues5051(HandleConvertVIA(m_handle));
                System.Threading.Thread.Sleep(300);
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 2)
            {
                object boxed = Gen_HUB.AssignValues5051(HandleConvertGen(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 3)
            {
                System.Threading.Thread.Sleep(300);
                object boxed = VIA_HUB.AssignValues5051(HandleConvertVIA(m_handle));
                System.Threading.Thread.Sleep(300);
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 6)
            {
                System.Threading.Thread.Sleep(300);
                object boxed = VIA_HUB.AssignValues5051(HandleConvertVIA(m_handle));
                System.Threading.Thread.Sleep(300);
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 5)
            {
                // type is used only here, passed on to AssignValues_HDMI.
                values = AssignValues_HDMI(m_handle, type);
            }
            return values;
        }
        /// <summary>
        /// Builds a snapshot for the HDMI path one value at a time, pausing between reads. The
        /// pauses total 5700 ms per call, 27 of 200 ms plus one of 300 ms, so the calling thread is
        /// blocked for several seconds. Fields this method does not set stay 0 in the HDMI struct
        /// before the copy.
        /// </summary>
        public static UI_Value AssignValues_HDMI(Monitor_Handle m_handle, int type)
        {
            // A new struct starts with every field at 0, and unread fields keep that value.
            HDMI_LIB.MS_HUB.UI_Value values = new HDMI_LIB.MS_HUB.UI_Value();

            System.Threading.Thread.Sleep(200);
            values.CurrentContrast = HDMI_LIB.MS_HUB.GetContrast(HandleConvertHDMI(m_handle));
            System.Threading.Thread.Sleep(200);
            values.CurrentBrightness = HDMI_LIB.MS_HUB.GetBrightness(HandleConvertHDMI(m_handle));
            System.Threading.Thread.Sleep(300);
            // GetInput and GetSharpness run back to back, with no pause between them.
            values.CurrentInput = HDMI_LIB.MS_HUB.GetInput(HandleConvertHDMI(m_handle), type);
            values.CurrentSharpness = HDMI_LIB.MS_HUB.GetSharpness(HandleConvertHDMI(m_handle));
            System.Threading.Thread.Sleep(200);
            values.CurrentBlackEQ = HDMI_LIB.MS_HUB.GetBlackEQ(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentColorTemperature = HDMI_LIB.MS_HUB.GetColorTemperature(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentGamma = HDMI_LIB.MS_HUB.GetGamma(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentColorVibrance = HDMI_LIB.MS_HUB.GetColorVibrance(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentOverDriver = HDMI_LIB.MS_HUB.GetOverDrive(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentAimstabilizer = HDMI_LIB.MS_HUB.GetAIM(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentLowBlueLight = HDMI_LIB.MS_HUB.GetLowBlueLight(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentFreeSync = HDMI_LIB.MS_HUB.GetFreeSync(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentRefreshOn = HDMI_LIB.MS_HUB.GetRefreshOn(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentGameTimer_On = HDMI_LIB.MS_HUB.GetTimer_UP_DOWN(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentCounter_OnOff = HDMI_LIB.MS_HUB.GetCounter_OnOff(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentSelteviaLocation = HDMI_LIB.MS_HUB.GetSelteviaLocation(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentTrans = HDMI_LIB.MS_HUB.GetTrans(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentOSDDisplayTime = HDMI_LIB.MS_HUB.GetOSDDisplayTime(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentQuickSWUp = HDMI_LIB.MS_HUB.GetQuickSWUp(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentQuickSWDown = HDMI_LIB.MS_HUB.GetQuickSWDown(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentQuickSWRight = HDMI_LIB.MS_HUB.GetQuickSWRight(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentQuickSWLeft = HDMI_LIB.MS_HUB.GetQuickSWLeft(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentCrosshair = HDMI_LIB.MS_HUB.GetCrosshair(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentFirmwareVer = HDMI_LIB.MS_HUB.GetFirmwareVer(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentLocalDimming = HDMI_LIB.MS_HUB.GetLocalDimming(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentSuperResolution = HDMI_LIB.MS_HUB.GetSuperResolution(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentLEDIndicator = HDMI_LIB.MS_HUB.GetLEDIndicator(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            values.CurrentGameTimer = HDMI_LIB.MS_HUB.GetGameTimer(HandleConvertHDMI(m_handle), type);
            System.Threading.Thread.Sleep(200);
            // Boxes the HDMI struct so CopyStruct can pin it and reread it as this class's
            // UI_Value.
            object boxed = values;
            return CopyStruct<UI_Value>(ref boxed);
        }
        /// <summary>
        /// Performs the same bulk read as AssignValues5051 but without the 300 ms waits on the VIA
        /// paths. Index 5 still goes through AssignValues_HDMI, with its own pauses.
        /// </summary>
        public static UI_Value AssignValues(Monitor_Handle m_handle, int type)
        {
            UI_Value values = new UI_Value();
            if (m_handle.index == 1)
            {
                object boxed = RTK_HUB.AssignValues(HandleConvertRTK(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 0)
            {
                object boxed = VIA_HUB.AssignValues(HandleConvertVIA(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 2)
            {
                object boxed = Gen_HUB.AssignValues(HandleConvertGen(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 3)
            {
                object boxed = VIA_HUB.AssignValues(HandleConvertVIA(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            else if (m_handle.index == 5)
            {
                values = AssignValues_HDMI(m_handle, type);
            }
            else if (m_handle.index == 6)
            {
                object boxed = VIA_HUB.AssignValues(HandleConvertVIA(m_handle));
                values = CopyStruct<UI_Value>(ref boxed);
            }
            return values;
        }
        //------------------------------------------------------------
        //rtk
        //------------------------------------------------------------
        public static bool DLL_init()
        {
            // Passes straight through to RTK_HUB.DLL_init and returns its result.
            return RTK_HUB.DLL_init();
        }
        /// <summary>
        /// Forwards the vendor and product IDs to RTK_HUB and returns the int result as is.
        /// </summary>
        public static int RTK_Get_MultiHID(UInt16 vendor_id, UInt16 product_id)
        {
            return RTK_HUB.RTK_Get_MultiHID(vendor_id, product_id);
        }
        /// <summary>
        /// Opens the HID entry at mutiHIDindex through RTK_HUB and returns its int result
        /// unchanged.
        /// </summary>
        public static int RTK_Open_mutiHID(int mutiHIDindex)
        {
            return RTK_HUB.RTK_Open_mutiHID(mutiHIDindex);
        }
        //------------------------------------------------------------
        //via
        //------------------------------------------------------------
        public static int VIA_find_Device()
        {
            // Forwards to VIA_HUB.VIA_find_Device. No handle is involved.
            return VIA_HUB.VIA_find_Device();
        }
        //------------------------------------------------------------
        // VIA 關閉
        //------------------------------------------------------------
        public static void VIA_Device_Close(Monitor_Handle m_handle)
        {
                // Converts the handle only to pick out its VIA pointer, the one value VIA_Close
                // receives.
                VIA_HUB.VIA_Close(HandleConvertVIA(m_handle).VIA);
        }
           //------------------------------------------------------------
        //Via Device
        //------------------------------------------------------------
        public static void GetSocModel_VIA(Monitor_Handle m_handle, byte[] str)
        {
           
                // Fills the caller's byte array through VIA_HUB. The caller allocates the array,
                // and the hub code decides how much of it is written.
                VIA_HUB.GetSocModel_VIA(HandleConvertVIA(m_handle), str);
           
        }
        /// <summary>
        /// Product ID counterpart of GetSocModel_VIA, filling str the same way.
        /// </summary>
        public static void GetSocProductID_VIA(Monitor_Handle m_handle, byte[] str)
        {
            
                VIA_HUB.GetSocProductID_VIA(HandleConvertVIA(m_handle), str);
           
        }
        //------------------------------------------------------------
        //Genesys Device
        //------------------------------------------------------------
        public static void GetSocModel_Gen(Monitor_Handle m_handle, byte[] str)
        {
           
                // Genesys model query into the caller's buffer, through
                // Gen_HUB.GetSocModel_Genesys.
                Gen_HUB.GetSocModel_Genesys (HandleConvertGen(m_handle), str);
           
        }
        /// <summary>
        /// Genesys product ID query into the caller's buffer.
        /// </summary>
        public static void GetSocProductID_Gen(Monitor_Handle m_handle, byte[] str)
        {
            
                Gen_HUB.GetSocProductID_Genesys(HandleConvertGen(m_handle), str);
           
        }
        //------------------------------------------------------------
        //RTK Device
        //------------------------------------------------------------
        public static void GetSocModel_Realtek(Monitor_Handle m_handle, byte[] str)
        {
            
                // Realtek model query through RTK_HUB into str.
                RTK_HUB.GetSocModel_Realtek(HandleConvertRTK(m_handle), str);
           
        }
        /// <summary>
        /// Realtek product ID query through RTK_HUB into str.
        /// </summary>
        public static void GetSocProductID_Realtek(Monitor_Handle m_handle, byte[] str)
        {
            
                RTK_HUB.GetSocProductID_Realtek(HandleConvertRTK(m_handle), str);
           
        }
        //------------------------------------------------------------
        //MTK Device RTK CTL
        //------------------------------------------------------------
        public static void GetSocModel_RTK(Monitor_Handle m_handle, byte[] str)
        {
           
                // Goes through VIA_HUB.GetSocModel_RTK with a VIA-converted handle, not through
                // RTK_HUB.
                VIA_HUB.GetSocModel_RTK(HandleConvertVIA(m_handle), str);
           
        }
        //------------------------------------------------------------
        //MTK Device
        //------------------------------------------------------------
        public static void GetSocModel_MTK(Monitor_Handle m_handle, byte[] str)
        {
           
                // MTK model query, also through VIA_HUB with a VIA-converted handle.
                VIA_HUB.GetSocModel_MTK(HandleConvertVIA(m_handle), str);
            
        }
        /// <summary>
        /// MTK product ID query through VIA_HUB into str.
        /// </summary>
        public static void GetSocProductID_MTK(Monitor_Handle m_handle, byte[] str)
        {
            
                VIA_HUB.GetSocProductID_MTK(HandleConvertVIA(m_handle), str);
           
        }
        //------------------------------------------------------------
        //Nova Flash
        //------------------------------------------------------------
        public static int VIA_NovaFlash(IntPtr dev, string filename, int ISPFlash, int Model)
        {
            // Wraps dev in a fresh VIA_HUB handle only to pass its VIA field on. Every other field
            // stays at its default.
            VIA_HUB.Monitor_Handle handle = new VIA_HUB.Monitor_Handle();
            handle.VIA = dev;
            return VIA_HUB.VIA_NovaFlash(handle.VIA, filename, ISPFlash, Model);
        }
        //------------------------------------------------------------
        //MTK Flash
        //------------------------------------------------------------
        public static int MTKFlash(IntPtr dev, string filename, int StartAddress)
        {
            // Places dev in the MTK slot of a fresh handle and passes that slot to
            // VIA_HUB.MTKFlash with the file name and start address. The int result is returned
            // unchanged.
            VIA_HUB.Monitor_Handle handle = new VIA_HUB.Monitor_Handle();
            handle.MTK = dev;
            return VIA_HUB.MTKFlash(handle.MTK, filename, StartAddress);
        }
        //------------------------------------------------------------
        //RTK Flash
        //------------------------------------------------------------
        public static int VIA_RTK_fnNewFlashBIOS(IntPtr dev, int srcType, int id, UInt16 vid, UInt16 pid, bool BootCode, [MarshalAs(UnmanagedType.LPWStr)] string FilePath)
        {
            // Also uses the MTK slot for dev. It then hands the source type, id, vendor and
            // product IDs, boot-code flag and file path to VIA_HUB.
            VIA_HUB.Monitor_Handle handle = new VIA_HUB.Monitor_Handle();
            handle.MTK = dev;
            return VIA_HUB.VIA_RTK_fnNewFlashBIOS(handle.MTK, srcType, id, vid, pid, BootCode, FilePath);
        }
        /// <summary>
        /// Direct pass-through to RTK_HUB.fnNewFlashBIOS. No handle is built, and the UInt32 result
        /// is returned unchanged.
        /// </summary>
        public static UInt32 RTK_fnNewFlashBIOS(int srcType, int id, UInt16 vid, UInt16 pid, bool BootCode, string FilePath)
        {
            return RTK_HUB.fnNewFlashBIOS(srcType, id, vid, pid, BootCode, FilePath);
        }
        //------------------------------------------------------------
        //控制項目物件值結構
        //------------------------------------------------------------
        public struct HDMI_Handle
        {
            /// <summary>
            /// HDMI_Handle has the same six fields, in the same order, as Monitor_Handle.
            /// </summary>
            public int index;
            public IntPtr VIA;
            public IntPtr MTK;
            public int Realtek;
            public int Genesys;
            public IntPtr MS_Handle;
        };
        /// <summary>
        /// Identifies one connected monitor for the wrappers. index selects the hub path, and the
        /// other fields carry the handles or numbers that path needs, which the HandleConvert
        /// methods copy into each hub's handle type. A default instance has index 0, so it routes
        /// to VIA_HUB with zero handles.
        /// </summary>
        public struct Monitor_Handle
        {
            /// <summary>
            /// No wrapper here has a branch for 4, so a handle with index 4 does nothing anywhere
            /// in this class.
            /// </summary>
            public int index;
            /// <summary>
            /// Native handle for the VIA_HUB paths. VIA_Device_Close passes this field on its own.
            /// </summary>
            public IntPtr VIA;
            /// <summary>
            /// Pointer slot that the flash helpers fill with their dev argument in a fresh VIA_HUB
            /// handle.
            /// </summary>
            public IntPtr MTK;
            /// <summary>
            /// Held as an int, not a pointer, and copied unchanged by all four converters.
            /// </summary>
            public int Realtek;
            public int Genesys;
            /// <summary>
            /// Copied by HandleConvertVIA and HandleConvertHDMI. HandleConvertRTK and
            /// HandleConvertGen do not copy it.
            /// </summary>
            public IntPtr MS_Handle;
        };
        /// <summary>
        /// Flat snapshot of current monitor settings as 16-bit values. CopyStruct fills it by
        /// copying raw memory from a hub's own UI_Value, so field order and count here must match
        /// those structs for each value to land in its named field. Inserting, removing or
        /// reordering a field shifts every later value.
        /// </summary>
        public struct UI_Value
        {
            /// <summary>
            /// At offset 0, so it takes the first 16-bit value of whichever hub struct is copied
            /// in.
            /// </summary>
            public UInt16 CurrentRefreshOn;
            public UInt16 CurrentCounter_OnOff;
            public UInt16 CurrentGameTimer_On;
            public UInt16 CurrentSelteviaLocation;
            public UInt16 CurrentAudioInput;
            public UInt16 CurrentBlackEQ;
            public UInt16 CurrentBrightness;
            public UInt16 CurrentAimstabilizer;
            public UInt16 CurrentColorVibrance;
            public UInt16 CurrentColorTemperature;
            public UInt16 CurrentContrast;
            public UInt16 CurrentCounter_UP_Dwon;
            public UInt16 CurrentCounter_value;
            public UInt16 CurrentCrosshair;
            public UInt16 CurrentDASHLocation;
            public UInt16 CurrentDyacOn;
            public UInt16 CurrentFreeSync;
            public UInt16 CurrentFirmwareVer;
            public UInt16 CurrentGamma;
            public UInt16 CurrentGameTimer;
            public UInt16 CurrentInput;
            public UInt16 CurrentLEDIndicator;
            public UInt16 CurrentLowBlueLight;
            public UInt16 CurrentSuperResolution;
            public UInt16 CurrentOverDriver;
            public UInt16 CurrentOSDDisplayTime;
            public UInt16 CurrentPIP_PBP_ON_OFF;
            public UInt16 CurrentPBPSouce;
            public UInt16 CurrentPBPDisplaySW;
            public UInt16 CurrentPBPAudioSW;
            public UInt16 CurrentPIPSize;
            public UInt16 CurrentPIPLocation;
            public UInt16 CurrentQuickSWUp;
            public UInt16 CurrentQuickSWDown;
            public UInt16 CurrentQuickSWRight;
            public UInt16 CurrentQuickSWLeft;
            public UInt16 CurrentSharpness;
            public UInt16 CurrentTrans;
            public UInt16 CurrentDASHOn;
            public UInt16 CurrentNC_Level;
            public UInt16 CurrentENC_Mode;
            public UInt16 CurrentDSP_Mode;


            /// <summary>
            /// Start of the block for the mouse DPI and CPU and GPU values that the setters above
            /// push out. AssignValues_HDMI reads none of them.
            /// </summary>
            public UInt16 CurrentMouseDPI;
            public UInt16 CurrentCPUTemp;
            public UInt16 CurrentCPUFreq;
            public UInt16 CurrentCPUFan;
            public UInt16 CurrentCPUUsage;
            public UInt16 CurrentGPUTemp;
            public UInt16 CurrentGPUFreq;
            public UInt16 CurrentGPUFan;
            public UInt16 CurrentGPUUsage;

            public UInt16 CurrentFPS;

            /// <summary>
            /// Block for local dimming, overclock, the enhance settings and the per-channel
            /// saturation and hue values.
            /// </summary>
            public UInt16 CurrentLocalDimming;
            public UInt16 CurrentOverClock;
            public UInt16 CurrentLightEnhance;
            public UInt16 CurrentColorEnhance;
            public UInt16 CurrentDarkEnhance;
            public UInt16 CurrentRSaturation;
            public UInt16 CurrentRHue;
            public UInt16 CurrentGSaturation;
            public UInt16 CurrentGHue;
            public UInt16 CurrentBSaturation;
            public UInt16 CurrentBHue;
            public UInt16 CurrentCSaturation;
            public UInt16 CurrentCHue;
            public UInt16 CurrentMSaturation;
            public UInt16 CurrentMHue;
            public UInt16 CurrentYSaturation;
            public UInt16 CurrentYHue;
            /// <summary>
            /// Last field. With it the struct holds 70 UInt16 values, 140 bytes in sequential
            /// layout.
            /// </summary>
            public UInt16 CurrentPivot;
        };
    }
}
