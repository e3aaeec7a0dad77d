using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using Microsoft.Win32;

using SharpDX.DXGI;

namespace ucNotebook.Helper
{
    internal partial class CCCDAPI
    {
        #region Structs and Enums

        #region enum

        /// <summary>
        /// D3DmdtVideoSignalStandard
        /// </summary>
        [Flags]
        public enum D3DmdtVideoSignalStandard : uint
        {
            /// <summary>
            /// Uninitialized
            /// </summary>
            Uninitialized = 0,
            /// <summary>
            /// VesaDmt
            /// </summary>
            VesaDmt = 1,
            /// <summary>
            /// VesaGtf
            /// </summary>
            VesaGtf,
            /// <summary>
            /// VesaCvt
            /// </summary>
            VesaCvt,
            /// <summary>
            /// Ibm
            /// </summary>
            Ibm,
            /// <summary>
            /// Apple
            /// </summary>
            Apple,
            /// <summary>
            /// NtscM
            /// </summary>
            NtscM,
            /// <summary>
            /// NtscJ
            /// </summary>
            NtscJ,
            /// <summary>
            /// Ntsc443
            /// </summary>
            Ntsc443,
            /// <summary>
            /// PalB
            /// </summary>
            PalB,
            /// <summary>
            /// PalB1
            /// </summary>
            PalB1,
            /// <summary>
            /// PalG
            /// </summary>
            PalG,
            /// <summary>
            /// PalH
            /// </summary>
            PalH,
            /// <summary>
            /// PalI
            /// </summary>
            PalI,
            /// <summary>
            /// PalD
            /// </summary>
            PalD,
            /// <summary>
            /// PalN
            /// </summary>
            PalN,
            /// <summary>
            /// PalNc
            /// </summary>
            PalNc,
            /// <summary>
            /// SecamB
            /// </summary>
            SecamB,
            /// <summary>
            /// SecamD
            /// </summary>
            SecamD,
            /// <summary>
            /// SecamG
            /// </summary>
            SecamG,
            /// <summary>
            /// SecamH
            /// </summary>
            SecamH,
            /// <summary>
            /// SecamK
            /// </summary>
            SecamK,
            /// <summary>
            /// SecamK1
            /// </summary>
            SecamK1,
            /// <summary>
            /// SecamL
            /// </summary>
            SecamL,
            /// <summary>
            /// SecamL1
            /// </summary>
            SecamL1,
            /// <summary>
            /// Eia861
            /// </summary>
            Eia861,
            /// <summary>
            /// Eia861A
            /// </summary>
            Eia861A,
            /// <summary>
            /// Eia861B
            /// </summary>
            Eia861B,
            /// <summary>
            /// PalK
            /// </summary>
            PalK,
            /// <summary>
            /// PalK1
            /// </summary>
            PalK1,
            /// <summary>
            /// PalL
            /// </summary>
            PalL,
            /// <summary>
            /// PalM
            /// </summary>
            PalM,
            /// <summary>
            /// Other
            /// </summary>
            Other = 255
        }

        /// <summary>
        /// DISPLAYCONFIG_DEVICE_INFO_TYPE
        /// </summary>
        public enum DISPLAYCONFIG_DEVICE_INFO_TYPE : uint
        {
            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME = 0x00000001,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 0x00000002,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE = 0x00000003,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME = 0x00000004,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_SET_TARGET_PERSISTENCE
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_SET_TARGET_PERSISTENCE = 0x00000005,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_BASE_TYPE
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_BASE_TYPE = 0x00000006,

            /// <summary>
            /// DISPLAYCONFIG_DEVICE_INFO_FORCE_UINT32
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_FORCE_UINT32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DISPLAYCONFIG_SCANLINE_ORDERING
        /// </summary>
        public enum DISPLAYCONFIG_SCANLINE_ORDERING : uint
        {
            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_UNSPECIFIED
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_UNSPECIFIED = 0,

            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE = 1,

            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED = 2,

            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_UPPERFIELDFIRST
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_UPPERFIELDFIRST = DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED,

            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST = 3,

            /// <summary>
            /// DISPLAYCONFIG_SCANLINE_ORDERING_FORCE_UINT32
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_FORCE_UINT32 = 0x0FFFFFFF
        }

        /// <summary>
        /// DISP_CHANGE
        /// </summary>
        public enum DISP_CHANGE
        {
            /// <summary>
            /// Successful
            /// </summary>
            Successful = 0,
            /// <summary>
            /// Restart
            /// </summary>
            Restart = 1,
            /// <summary>
            /// Failed
            /// </summary>
            Failed = -1,
            /// <summary>
            /// BadMode
            /// </summary>
            BadMode = -2,
            /// <summary>
            /// NotUpdated
            /// </summary>
            NotUpdated = -3,
            /// <summary>
            /// BadFlags
            /// </summary>
            BadFlags = -4,
            /// <summary>
            /// BadParam
            /// </summary>
            BadParam = -5,
            /// <summary>
            /// BadDualView
            /// </summary>
            BadDualView = -6,
        }

        /// <summary>
        /// DisplayConfigFlags
        /// </summary>
        [Flags]
        public enum DisplayConfigFlags : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// PathActive
            /// </summary>
            PathActive = 0x1
        }

        /// <summary>
        /// DisplayConfigModeInfoType
        /// </summary>
        [Flags]
        public enum DisplayConfigModeInfoType : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Source
            /// </summary>
            Source = 0x00000001,

            /// <summary>
            /// Target
            /// </summary>
            Target = 0x00000002,

            ///<summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigPixelFormat
        /// </summary>
        [Flags]
        public enum DisplayConfigPixelFormat : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Pixelformat8Bpp
            /// </summary>
            Pixelformat8Bpp = 1,

            /// <summary>
            /// Pixelformat16Bpp
            /// </summary>
            Pixelformat16Bpp = 2,

            /// <summary>
            /// Pixelformat24Bpp
            /// </summary>
            Pixelformat24Bpp = 3,

            /// <summary>
            /// Pixelformat32Bpp
            /// </summary>
            Pixelformat32Bpp = 4,

            /// <summary>
            /// PixelformatNongdi
            /// </summary>
            PixelformatNongdi = 5,

            /// <summary>
            /// PixelformatForceUint32
            /// </summary>
            PixelformatForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigRotation
        /// </summary>
        [Flags]
        public enum DisplayConfigRotation : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Identity
            /// </summary>
            Identity = 1,

            /// <summary>
            /// Rotate90
            /// </summary>
            Rotate90 = 2,

            /// <summary>
            /// Rotate180
            /// </summary>
            Rotate180 = 3,

            /// <summary>
            /// Rotate270
            /// </summary>
            Rotate270 = 4,

            /// <summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigScaling
        /// </summary>
        [Flags]
        public enum DisplayConfigScaling : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Identity
            /// </summary>
            Identity = 1,

            /// <summary>
            /// Centered
            /// </summary>
            Centered = 2,

            /// <summary>
            /// Stretched
            /// </summary>
            Stretched = 3,

            /// <summary>
            /// Aspectratiocenteredmax
            /// </summary>
            Aspectratiocenteredmax = 4,

            /// <summary>
            /// Custom
            /// </summary>
            Custom = 5,

            /// <summary>
            /// Preferred
            /// </summary>
            Preferred = 128,

            /// <summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigScanLineOrdering
        /// </summary>
        [Flags]
        public enum DisplayConfigScanLineOrdering : uint
        {
            /// <summary>
            /// Unspecified
            /// </summary>
            Unspecified = 0,

            /// <summary>
            /// Progressive
            /// </summary>
            Progressive = 1,

            /// <summary>
            /// Interlaced
            /// </summary>
            Interlaced = 2,

            /// <summary>
            /// InterlacedUpperfieldfirst
            /// </summary>
            InterlacedUpperfieldfirst = Interlaced,

            /// <summary>
            /// InterlacedLowerfieldfirst
            /// </summary>
            InterlacedLowerfieldfirst = 3,

            /// <summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigSourceStatus
        /// </summary>
        [Flags]
        public enum DisplayConfigSourceStatus
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// InUse
            /// </summary>
            InUse = 0x00000001,            // The source mode has valid information and is in-use by the path
        }

        /// <summary>
        /// DisplayConfigTargetStatus
        /// </summary>
        [Flags]
        public enum DisplayConfigTargetStatus : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// InUse
            /// </summary>
            InUse = 0x00000001,

            /// <summary>
            /// FORCIBLE
            /// </summary>
            FORCIBLE = 0x00000002,

            /// <summary>
            /// ForcedAvailabilityBoot
            /// </summary>
            ForcedAvailabilityBoot = 0x00000004,

            /// <summary>
            /// ForcedAvailabilityPath
            /// </summary>
            ForcedAvailabilityPath = 0x00000008,

            /// <summary>
            /// ForcedAvailabilitySystem
            /// </summary>
            ForcedAvailabilitySystem = 0x00000010
        }

        /// <summary>
        /// DisplayConfigTopologyId
        /// </summary>
        [Flags]
        public enum DisplayConfigTopologyId : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Internal
            /// </summary>
            Internal = 0x00000001,

            /// <summary>
            /// Clone
            /// </summary>
            Clone = 0x00000002,

            /// <summary>
            /// Extend
            /// </summary>
            Extend = 0x00000004,

            /// <summary>
            /// External
            /// </summary>
            External = 0x00000008,

            /// <summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        /// <summary>
        /// DisplayConfigVideoOutputTechnology
        /// </summary>
        [Flags]
        public enum DisplayConfigVideoOutputTechnology : uint
        {
            /// <summary>
            /// Other
            /// </summary>
            Other = 0xFFFFFFFF,

            /// <summary>
            /// Hd15
            /// </summary>
            Hd15 = 0,


            /// <summary>
            /// Svideo
            /// </summary>
            Svideo = 1,

            /// <summary>
            /// CompositeVideo
            /// </summary>
            CompositeVideo = 2,

            /// <summary>
            /// ComponentVideo
            /// </summary>
            ComponentVideo = 3,

            /// <summary>
            /// Dvi
            /// </summary>
            Dvi = 4,

            /// <summary>
            /// Hdmi
            /// </summary>
            Hdmi = 5,

            /// <summary>
            /// Lvds
            /// </summary>
            Lvds = 6,

            /// <summary>
            /// DJpn
            /// </summary>
            DJpn = 8,

            /// <summary>
            /// Sdi
            /// </summary>
            Sdi = 9,

            /// <summary>
            /// DisplayportExternal
            /// </summary>
            DisplayportExternal = 10,

            /// <summary>
            /// DisplayportEmbedded
            /// </summary>
            DisplayportEmbedded = 11,

            /// <summary>
            /// UdiExternal
            /// </summary>
            UdiExternal = 12,

            /// <summary>
            /// UdiEmbedded
            /// </summary>
            UdiEmbedded = 13,

            /// <summary>
            /// Sdtvdongle
            /// </summary>
            Sdtvdongle = 14,

            /// <summary>
            /// Internal
            /// </summary>
            Internal = 0x80000000,

            /// <summary>
            /// ForceUint32
            /// </summary>
            ForceUint32 = 0xFFFFFFFF
        }

        #endregion enum

        #region struct

        /// <summary>
        /// DEVMODE
        /// </summary>
        public struct DEVMODE
        {
            // for EnumDisplaySetting
            private const int CCHDEVICENAME = 32;
            /// <summary>
            /// Both 32-character limits size the inline name buffers of DEVMODE. Neither the struct
            /// nor the imports set a CharSet, so marshalling is ANSI and each ByValTStr field takes
            /// 32 bytes; this is what makes Marshal.SizeOf(typeof(DEVMODE)) match the dmSize the
            /// native call expects.
            /// </summary>
            private const int CCHFORMNAME = 32;
            /// <summary>
            /// dmDeviceName
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            /// <summary>
            /// dmSpecVersion
            /// </summary>
            public short dmSpecVersion;
            /// <summary>
            /// dmDriverVersion
            /// </summary>
            public short dmDriverVersion;
            /// <summary>
            /// dmSize
            /// </summary>
            public short dmSize;
            /// <summary>
            /// dmDriverExtra
            /// </summary>
            public short dmDriverExtra;
            /// <summary>
            /// dmFields
            /// </summary>
            public int dmFields;
            /// <summary>
            /// dmPositionX
            /// </summary>
            public int dmPositionX;
            /// <summary>
            /// dmPositionY
            /// </summary>
            public int dmPositionY;
            /// <summary>
            /// dmDisplayOrientation
            /// </summary>
            public ScreenOrientation dmDisplayOrientation;
            /// <summary>
            /// dmDisplayFixedOutput
            /// </summary>
            public int dmDisplayFixedOutput;
            /// <summary>
            /// dmColor
            /// </summary>
            public short dmColor;
            /// <summary>
            /// dmDuplex
            /// </summary>
            public short dmDuplex;
            /// <summary>
            /// dmYResolution
            /// </summary>
            public short dmYResolution;
            /// <summary>
            /// dmTTOption
            /// </summary>
            public short dmTTOption;
            /// <summary>
            /// dmCollate
            /// </summary>
            public short dmCollate;
            /// <summary>
            /// dmFormName
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            /// <summary>
            /// dmLogPixels
            /// </summary>
            public short dmLogPixels;
            /// <summary>
            /// dmBitsPerPel
            /// </summary>
            public int dmBitsPerPel;
            /// <summary>
            /// dmPelsWidth
            /// </summary>
            public int dmPelsWidth;
            /// <summary>
            /// dmPelsHeight
            /// </summary>
            public int dmPelsHeight;
            /// <summary>
            /// dmDisplayFlags
            /// </summary>
            public int dmDisplayFlags;
            /// <summary>
            /// dmDisplayFrequency
            /// </summary>
            public int dmDisplayFrequency;
            /// <summary>
            /// dmICMMethod
            /// </summary>
            public int dmICMMethod;
            /// <summary>
            /// dmICMIntent
            /// </summary>
            public int dmICMIntent;
            /// <summary>
            /// dmMediaType
            /// </summary>
            public int dmMediaType;
            /// <summary>
            /// dmDitherType
            /// </summary>
            public int dmDitherType;
            /// <summary>
            /// dmReserved1
            /// </summary>
            public int dmReserved1;
            /// <summary>
            /// dmReserved2
            /// </summary>
            public int dmReserved2;
            /// <summary>
            /// dmPanningWidth
            /// </summary>
            public int dmPanningWidth;
            /// <summary>
            /// dmPanningHeight
            /// </summary>
            public int dmPanningHeight;
        }

        /// <summary>
        /// LUID
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LUID
        {
            /// <summary>
            /// LowPart
            /// </summary>
            public UInt32 LowPart;
            /// <summary>
            /// HighPart
            /// </summary>
            public UInt32 HighPart;
        };

        /// <summary>
        /// DISPLAYCONFIG_RATIONAL
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_RATIONAL
        {
            /// <summary>
            /// Together the two fields form a frequency as numerator over denominator, for example
            /// 60000/1001 for about 59.94 Hz; as private fields they are only ever filled and read
            /// by marshalling.
            /// </summary>
            private UInt32 Numerator;
            private UInt32 Denominator;
        };

        /// <summary>
        /// DISPLAYCONFIG_2DREGION
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_2DREGION
        {
            /// <summary>
            /// cx
            /// </summary>
            public UInt32 cx;
            /// <summary>
            /// cy
            /// </summary>
            public UInt32 cy;
        };

        /// <summary>
        /// DISPLAYCONFIG_DEVICE_INFO_HEADER
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_DEVICE_INFO_HEADER
        {
            /// <summary>
            /// type
            /// </summary>
            public DISPLAYCONFIG_DEVICE_INFO_TYPE type;

            /// <summary>
            /// size
            /// </summary>
            public UInt32 size;

            /// <summary>
            /// adapterId
            /// </summary>
            public LUID adapterId;

            /// <summary>
            /// id
            /// </summary>
            public UInt32 id;
        };

        /// <summary>
        /// DISPLAYCONFIG_VIDEO_SIGNAL_INFO
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
        {
            /// <summary>
            /// pixelRate
            /// </summary>
            public UInt64 pixelRate;
            /// <summary>
            /// hSyncFreq
            /// </summary>
            public DISPLAYCONFIG_RATIONAL hSyncFreq;
            /// <summary>
            /// vSyncFreq
            /// </summary>
            public DISPLAYCONFIG_RATIONAL vSyncFreq;
            /// <summary>
            /// activeSize
            /// </summary>
            public DISPLAYCONFIG_2DREGION activeSize;
            /// <summary>
            /// totalSize
            /// </summary>
            public DISPLAYCONFIG_2DREGION totalSize;
            /// <summary>
            /// videoStandard
            /// </summary>
            public UInt32 videoStandard;
            /// <summary>
            /// scanLineOrdering
            /// </summary>
            public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
        };

        /// <summary>
        /// DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS
        /// </summary>
        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS
        {
            /// <summary>
            /// value
            /// </summary>
            public UInt32 value;
        }

        /// <summary>
        /// DISPLAYCONFIG_TARGET_DEVICE_NAME
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME
        {
            /// <summary>
            /// header
            /// </summary>
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            /// <summary>
            /// flags
            /// </summary>
            public DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS flags;
            /// <summary>
            /// outputTechnology
            /// </summary>
            public DisplayConfigVideoOutputTechnology outputTechnology;
            /// <summary>
            /// edidManufactureId
            /// </summary>
            public UInt16 edidManufactureId;
            /// <summary>
            /// edidProductCodeId
            /// </summary>
            public UInt16 edidProductCodeId;
            /// <summary>
            /// connectorInstance
            /// </summary>
            public UInt32 connectorInstance;
            /// <summary>
            /// monitorFriendlyDeviceName
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string monitorFriendlyDeviceName;
            /// <summary>
            /// monitorDevicePath
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string monitorDevicePath;
        }

        /// <summary>
        /// DISPLAYCONFIG_TARGET_PREFERRED_MODE
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAYCONFIG_TARGET_PREFERRED_MODE
        {
            /// <summary>
            /// header
            /// </summary>
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            /// <summary>
            /// width
            /// </summary>
            public uint width;
            /// <summary>
            /// height
            /// </summary>
            public uint height;
            /// <summary>
            /// targetMode
            /// </summary>
            public DisplayConfigTargetMode targetMode;
        }

        /// <summary>
        /// DisplayConfig2DRegion
        /// </summary>
        public struct DisplayConfig2DRegion
        {
            /// <summary>
            /// cx
            /// </summary>
            public uint cx;
            /// <summary>
            /// cy
            /// </summary>
            public uint cy;
        }

        /// <summary>
        /// DisplayConfigModeInfo
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DisplayConfigModeInfo
        {
            /// <summary>
            /// infoType
            /// </summary>
            [FieldOffset(0)]
            public DisplayConfigModeInfoType infoType;
            /// <summary>
            /// id
            /// </summary>
            [FieldOffset(4)]
            public uint id;
            /// <summary>
            /// adapterId
            /// </summary>
            [FieldOffset(8)]
            public LUID adapterId;
            /// <summary>
            /// targetMode
            /// </summary>
            [FieldOffset(16)]
            public DisplayConfigTargetMode targetMode;
            /// <summary>
            /// sourceMode
            /// </summary>
            [FieldOffset(16)]
            public DisplayConfigSourceMode sourceMode;
        }

        /// <summary>
        /// DisplayConfigPathInfo
        /// </summary>
        public struct DisplayConfigPathInfo
        {
            /// <summary>
            /// sourceInfo
            /// </summary>
            public DisplayConfigPathSourceInfo sourceInfo;
            /// <summary>
            /// targetInfo
            /// </summary>
            public DisplayConfigPathTargetInfo targetInfo;
            /// <summary>
            /// flags
            /// </summary>
            public uint flags;
        }

        /// <summary>
        /// DisplayConfigPathSourceInfo
        /// </summary>
        public struct DisplayConfigPathSourceInfo
        {
            /// <summary>
            /// adapterId
            /// </summary>
            public LUID adapterId;
            /// <summary>
            /// id
            /// </summary>
            public uint id;
            /// <summary>
            /// modeInfoIdx
            /// </summary>
            public uint modeInfoIdx;
            /// <summary>
            /// statusFlags
            /// </summary>
            public DisplayConfigSourceStatus statusFlags;
        }

        /// <summary>
        /// DisplayConfigPathTargetInfo
        /// </summary>
        public struct DisplayConfigPathTargetInfo
        {
            /// <summary>
            /// adapterId
            /// </summary>
            public LUID adapterId;
            /// <summary>
            /// id
            /// </summary>
            public uint id;
            /// <summary>
            /// modeInfoIdx
            /// </summary>
            public uint modeInfoIdx;
            /// <summary>
            /// outputTechnology
            /// </summary>
            public DisplayConfigVideoOutputTechnology outputTechnology;
            /// <summary>
            /// rotation
            /// </summary>
            public DisplayConfigRotation rotation;
            /// <summary>
            /// scaling
            /// </summary>
            public DisplayConfigScaling scaling;
            /// <summary>
            /// refreshRate
            /// </summary>
            public DisplayConfigRational refreshRate;
            /// <summary>
            /// scanLineOrdering
            /// </summary>
            public DisplayConfigScanLineOrdering scanLineOrdering;
            /// <summary>
            /// targetAvailable
            /// </summary>
            public bool targetAvailable;
            /// <summary>
            /// statusFlags
            /// </summary>
            public DisplayConfigTargetStatus statusFlags;

        }

        // a more readable/useful subset of the DISPLAYCONFIG_PATH_INFO structure
        /// <summary>
        /// DisplayConfiguration
        /// </summary>
        public struct DisplayConfiguration
        {
            /// <summary>
            /// Device
            /// </summary>
            public DisplayConfigVideoOutputTechnology Device;
            /// <summary>
            /// Rotation
            /// </summary>
            public DisplayConfigRotation Rotation;
            /// <summary>
            /// x
            /// </summary>
            public int x;
            /// <summary>
            /// y
            /// </summary>
            public int y;
            /// <summary>
            /// DisplayIndex
            /// </summary>
            public int DisplayIndex;
            /// <summary>
            /// AssociateOf
            /// </summary>
            public int AssociateOf;

            /// <summary>
            /// topology
            /// </summary>
            public DisplayConfigTopologyId TopoId;
        }

        /// <summary>
        /// DisplayConfigurationSet
        /// </summary>
        public struct DisplayConfigurationSet
        {
            /// <summary>
            /// DisplayConfig
            /// </summary>
            public DisplayConfiguration[] DisplayConfig;
            /// <summary>
            /// CloneCount
            /// </summary>
            public int CloneCount;
            /// <summary>
            /// ExtendCount
            /// </summary>
            public int ExtendCount;
            /// <summary>
            /// count
            /// </summary>
            public uint count;
        }

        /// <summary>
        /// DisplayConfigTargetMode
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DisplayConfigTargetMode
        {
            /// <summary>
            /// targetVideoSignalInfo
            /// </summary>
            public DisplayConfigVideoSignalInfo targetVideoSignalInfo;
        }

        /// <summary>
        /// DisplayConfigVideoSignalInfo
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DisplayConfigVideoSignalInfo
        {
            /// <summary>
            /// pixelRate
            /// </summary>
            public long pixelRate;
            /// <summary>
            /// HSyncFreq
            /// </summary>
            public DisplayConfigRational hSyncFreq;
            /// <summary>
            /// VSyncFreq
            /// </summary>
            public DisplayConfigRational vSyncFreq;
            /// <summary>
            /// ActiveSize
            /// </summary>
            public DisplayConfig2DRegion activeSize;
            /// <summary>
            /// TotalSize
            /// </summary>
            public DisplayConfig2DRegion totalSize;
            /// <summary>
            /// videoStandard
            /// </summary>
            public D3DmdtVideoSignalStandard videoStandard;
            /// <summary>
            /// ScanLineOrdering
            /// </summary>
            public DisplayConfigScanLineOrdering ScanLineOrdering;

        }

        /// <summary>
        /// DisplayConfigSourceMode
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DisplayConfigSourceMode
        {
            /// <summary>
            /// width
            /// </summary>
            public uint width;
            /// <summary>
            /// height
            /// </summary>
            public uint height;
            /// <summary>
            /// pixelFormat
            /// </summary>
            public DisplayConfigPixelFormat pixelFormat;
            /// <summary>
            /// position
            /// </summary>
            public PointL position;
        }

        /// <summary>
        /// DisplayConfigRational
        /// </summary>
        public struct DisplayConfigRational
        {
            /// <summary>
            /// numerator
            /// </summary>
            public UInt32 numerator;
            /// <summary>
            /// denominator
            /// </summary>
            public UInt32 denominator;
        }

        /// <summary>
        /// DisplayDeviceStateFlags
        /// </summary>
        [Flags]
        public enum DisplayDeviceStateFlags : int
        {
            /// <summary>
            /// AttachedToDesktop
            /// </summary>
            AttachedToDesktop = 0x1,

            /// <summary>
            /// MultiDriver
            /// </summary>
            MultiDriver = 0x2,

            /// <summary>
            /// PrimaryDevice
            /// </summary>
            PrimaryDevice = 0x4,

            /// <summary>
            /// MirroringDriver
            /// </summary>
            MirroringDriver = 0x8,

            /// <summary>
            /// VGACompatible
            /// </summary>
            VGACompatible = 0x10,

            /// <summary>
            /// Removable
            /// </summary>
            Removable = 0x20,
            // The device is removable; it cannot be the primary display.

            /// <summary>
            /// Remote
            /// </summary>
            Remote = 0x4000000,

            /// <summary>
            /// Disconnect
            /// </summary>
            Disconnect = 0x2000000,
            // The device is disconnected

            /// <summary>
            /// ModesPruned
            /// </summary>
            ModesPruned = 0x8000000
        }

        /// <summary>
        /// DisplaySettingsFlags
        /// </summary>
        [Flags]
        public enum DisplaySettingsFlags : int
        {
            /// <summary>
            /// CDS_UPDATEREGISTRY
            /// </summary>
            CDS_UPDATEREGISTRY = 0x00000001,

            /// <summary>
            /// CDS_TEST
            /// </summary>
            CDS_TEST = 0x00000002,

            /// <summary>
            /// CDS_FULLSCREEN
            /// </summary>
            CDS_FULLSCREEN = 0x00000004,

            /// <summary>
            /// CDS_GLOBAL
            /// </summary>
            CDS_GLOBAL = 0x00000008,

            /// <summary>
            /// CDS_SET_PRIMARY
            /// </summary>
            CDS_SET_PRIMARY = 0x00000010,

            /// <summary>
            /// CDS_VIDEOPARAMETERS
            /// </summary>
            CDS_VIDEOPARAMETERS = 0x00000020,

            /// <summary>
            /// CDS_ENABLE_UNSAFE_MODES
            /// </summary>
            CDS_ENABLE_UNSAFE_MODES = 0x00000100,

            /// <summary>
            /// CDS_DISABLE_UNSAFE_MODES
            /// </summary>
            CDS_DISABLE_UNSAFE_MODES = 0x00000200,

            /// <summary>
            /// CDS_RESET
            /// </summary>
            CDS_RESET = 0x40000000,

            /// <summary>
            /// CDS_RESET_EX
            /// </summary>
            CDS_RESET_EX = 0x20000000,

            /// <summary>
            /// CDS_NORESET
            /// </summary>
            CDS_NORESET = 0x10000000
        }

        /// <summary>
        /// DISPLAY_DEVICE
        /// </summary>
        public struct DISPLAY_DEVICE
        {
            /// <summary>
            /// cb
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            /// <summary>
            /// DeviceName
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            /// <summary>
            /// DeviceString
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            /// <summary>
            /// StateFlags
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            /// <summary>
            /// DeviceID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            /// <summary>
            /// DeviceKey
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;

        }

        /// <summary>
        /// PointL
        /// </summary>
        public struct PointL
        {
            /// <summary>
            /// x
            /// </summary>
            public int x;
            /// <summary>
            /// y
            /// </summary>
            public int y;
        }

        /// <summary>
        /// QueryDisplayFlags
        /// </summary>
        [Flags]
        public enum QueryDisplayFlags : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// AllPaths
            /// </summary>
            AllPaths = 0x00000001,

            /// <summary>
            /// OnlyActivePaths
            /// </summary>
            OnlyActivePaths = 0x00000002,

            /// <summary>
            /// DatabaseCurrent
            /// </summary>
            DatabaseCurrent = 0x00000004,
        }

        /// <summary>
        /// RECT
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// width
            /// </summary>
            public uint width;
            /// <summary>
            /// height
            /// </summary>
            public uint height;
            /// <summary>
            /// x
            /// </summary>
            public int x;
            /// <summary>
            /// y
            /// </summary>
            public int y;
        }

        /// <summary>
        /// SdcFlags
        /// </summary>
        [Flags]
        public enum SdcFlags : uint
        {
            /// <summary>
            /// Zero
            /// </summary>
            Zero = 0,

            /// <summary>
            /// Asks SetDisplayConfig to show only the internal display; like the other topology
            /// bits it is passed with Apply and null arrays so Windows picks the paths itself.
            /// </summary>
            TopologyInternal = 0x00000001,

            /// <summary>
            /// Topology bit for duplicating one source onto several targets; SetDisplayDevices
            /// falls back to it when its own clone paths are rejected.
            /// </summary>
            TopologyClone = 0x00000002,

            /// <summary>
            /// Topology bit for spreading the desktop across displays; SetDisplayDevices uses it
            /// when no display in the request carries an x or y offset.
            /// </summary>
            TopologyExtend = 0x00000004,

            /// <summary>
            /// Topology bit that shows only external displays and turns the internal one off.
            /// </summary>
            TopologyExternal = 0x00000008,

            /// <summary>
            /// Tells SetDisplayConfig to take the topology from the supplied path array while
            /// letting it choose modes.
            /// </summary>
            TopologySupplied = 0x00000010,

            /// <summary>
            /// Tells SetDisplayConfig to use the passed path and mode arrays as the exact
            /// configuration; every call here that passes arrays sets it.
            /// </summary>
            UseSuppliedDisplayConfig = 0x00000020,

            /// <summary>
            /// Checks whether the supplied configuration would be accepted without applying it;
            /// SetFrequency uses it to probe each 60 Hz candidate before the final Apply.
            /// </summary>
            Validate = 0x00000040,

            /// <summary>
            /// Makes the configuration take effect; without it, or with only Validate, the screen
            /// layout is not changed.
            /// </summary>
            Apply = 0x00000080,

            /// <summary>
            /// Asks Windows to apply the configuration as given without adjusting it.
            /// </summary>
            NoOptimization = 0x00000100,

            /// <summary>
            /// Stores the applied configuration in the persistence database, so it is reused the
            /// next time the same set of monitors is connected.
            /// </summary>
            SaveToDatabase = 0x00000200,

            /// <summary>
            /// Lets Windows change parts of the supplied configuration when the exact request
            /// cannot be met.
            /// </summary>
            AllowChanges = 0x00000400,

            /// <summary>
            /// Marks new paths as persistent when required.
            /// </summary>
            PathPersistIfRequired = 0x00000800,

            /// <summary>
            /// Makes Windows enumerate the monitors' modes again before applying.
            /// </summary>
            ForceModeEnumeration = 0x00001000,

            /// <summary>
            /// Lets Windows reorder the supplied paths.
            /// </summary>
            AllowPathOrderChanges = 0x00002000,

            /// <summary>
            /// The four topology bits combined: 1 | 2 | 4 | 8 = 0xF.
            /// </summary>
            UseDatabaseCurrent = TopologyInternal | TopologyClone | TopologyExtend | TopologyExternal
        }
        #endregion struct

        #endregion Structs and Enums

        #region DLL Imports

#pragma warning disable SYSLIB1054
        /// <summary>
        /// SetDisplayConfig
        /// </summary>
        /// <param name="numPathArrayElements"></param>
        /// <param name="pathArray"></param>
        /// <param name="numModeInfoArrayElements"></param>
        /// <param name="modeInfoArray"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int SetDisplayConfig(UInt32 numPathArrayElements, [In] DisplayConfigPathInfo[] pathArray, UInt32 numModeInfoArrayElements, [In] DisplayConfigModeInfo[] modeInfoArray, SdcFlags flags);

        /// <summary>
        /// QueryDisplayConfig
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="numPathArrayElements"></param>
        /// <param name="pathInfoArray"></param>
        /// <param name="modeInfoArrayElements"></param>
        /// <param name="modeInfoArray"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int QueryDisplayConfig(QueryDisplayFlags flags, ref int numPathArrayElements, [Out] DisplayConfigPathInfo[] pathInfoArray, ref int modeInfoArrayElements, [Out] DisplayConfigModeInfo[] modeInfoArray, IntPtr z);

        /// <summary>
        /// QueryDisplayConfig
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="numPathArrayElements"></param>
        /// <param name="pathInfoArray"></param>
        /// <param name="modeInfoArrayElements"></param>
        /// <param name="modeInfoArray"></param>
        /// <param name="displayConfigTopologyId"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int QueryDisplayConfig(QueryDisplayFlags flags, ref int numPathArrayElements, [Out] DisplayConfigPathInfo[] pathInfoArray, ref int modeInfoArrayElements, [Out] DisplayConfigModeInfo[] modeInfoArray, out DisplayConfigTopologyId displayConfigTopologyId);

        /// <summary>
        /// GetDisplayConfigBufferSizes
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="numPathArrayElements"></param>
        /// <param name="numModeInfoArrayElements"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int GetDisplayConfigBufferSizes(QueryDisplayFlags flags, out int numPathArrayElements, out int numModeInfoArrayElements);

        /// <summary>
        /// DisplayConfigGetDeviceInfo
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern int DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName);

        /// <summary>
        /// DisplayConfigGetDeviceInfo
        /// </summary>
        /// <param name="targetMode"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern int DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_TARGET_PREFERRED_MODE targetMode);



        /// <summary>
        /// CopyMemory
        /// </summary>
        /// <param name="Destination"></param>
        /// <param name="Source"></param>
        /// <param name="Length"></param>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false)]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.I4)] Int32 Length);

        /// <summary>
        /// EnumDisplayDevices
        /// </summary>
        /// <param name="lpDevice"></param>
        /// <param name="iDevNum"></param>
        /// <param name="lpDisplayDevice"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);


        /// <summary>
        /// EnumDisplaySettings
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="modeNum"></param>
        /// <param name="devMode"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);



        /// <summary>
        /// ChangeDisplaySettings
        /// </summary>
        /// <param name="lpDevMode"></param>
        /// <param name="dwflags"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int ChangeDisplaySettings([In, Out] IntPtr lpDevMode, [MarshalAs(UnmanagedType.U4)] uint dwflags);

        /// <summary>
        /// ChangeDisplaySettingsEx
        /// </summary>
        /// <param name="lpszDeviceName"></param>
        /// <param name="lpDevMode"></param>
        /// <param name="hwnd"></param>
        /// <param name="dwflags"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern DISP_CHANGE ChangeDisplaySettingsEx(string lpszDeviceName, ref DEVMODE lpDevMode, IntPtr hwnd, DisplaySettingsFlags dwflags, IntPtr lParam);



#pragma warning restore SYSLIB1054
        #endregion DLL Imports

        #region consts
        /// <summary>
        /// ERROR_SUCCESS
        /// </summary>
        public const int ERROR_SUCCESS = 0;

        /// <summary>
        /// Mode number that makes EnumDisplaySettings return the mode the device is running now
        /// instead of an entry from its mode list.
        /// </summary>
        private const int ENUM_CURRENT_SETTINGS = -1;
        /// <summary>
        /// Mode number that makes EnumDisplaySettings return the mode stored in the registry
        /// instead of the live one.
        /// </summary>
        private const int ENUM_REGISTRY_SETTINGS = -2;
        #endregion consts

#pragma warning disable IDE1006
        /// <summary>
        /// SetMonitorRate
        /// </summary>
        /// <param name="bDC"></param>
        /// <param name="ptrMain"></param>
        /// <returns></returns>
        public static bool SetMonitorRate(bool bDC, IntPtr ptrMain)
        {
            // Starts as false; no branch below assigns it, so the value the caller sees does not
            // report whether a rate was changed.
            bool bResult = false;
            // Replaced by the out parameter of GetDiaplayInfo; that method always hands back four
            // dictionaries, and unused slots stay empty.
            Dictionary<string, string>[] DeviceName = new Dictionary<string, string>[4];
            DisplayConfigTopologyId displayConfigTopologyIds = DisplayConfigTopologyId.Internal;
            // d receives each display source (adapter output) in turn and dd receives each monitor
            // below it.
            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
            // cb tells EnumDisplayDevices how large the structure is, so it has to be set before
            // the first call and again before each later call.
            d.cb = Marshal.SizeOf(d);
            dd.cb = Marshal.SizeOf(dd);
            DEVMODE devMode = new DEVMODE();
            // Gets the NAME of the internal panel, the second '#' segment of its monitor device
            // path, which is then searched for inside monitor DeviceIDs.
            string DIFFName = string.Empty;
            string combineDeviceName = string.Empty;
            // Counts the monitors enumerated on the attached sources; two or more sends the work
            // to SetFrequency, which edits the CCD paths directly.
            int MonitorDispCount = 0;

            // Fills DeviceName with one dictionary per HDMI, external DP or internal target and
            // returns the internal panel's NAME, or an empty string when no internal target is
            // found.
            DIFFName = GetDiaplayInfo(out DeviceName, out displayConfigTopologyIds);
            // With no dictionary holding INTERNAL there is no panel to retune, so the method
            // returns before touching any device.
            if (!DeviceName.Any(x => x.ContainsValue("INTERNAL")))
            {
                return bResult;
            }

            // In the External topology the internal panel is not part of the desktop, so there is
            // no mode to change.
            if (displayConfigTopologyIds == DisplayConfigTopologyId.External)
            {
                return bResult;
            }

            // Walks the display sources until EnumDisplayDevices returns false. Flag 1 asks for
            // device interface names, which puts the monitor's interface path into DeviceID; that
            // is the form NAME was cut from.
            for (uint devNum = 0; EnumDisplayDevices(null, devNum, ref d, 1); devNum++)
            {
                // Only sources attached to the desktop have a current mode that can be read and
                // changed.
                if (d.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
                {
                    // Reset before the inner loop, because the inner calls hand dd to the API and
                    // the next outer call needs d.cb set.
                    d.cb = Marshal.SizeOf(d);
                    dd.cb = d.cb;
                    // Enumerates the monitors attached to this source by passing the source's
                    // DeviceName as the parent.
                    for (uint devNum2 = 0; EnumDisplayDevices(d.DeviceName, devNum2, ref dd, 1); devNum2++)
                    {
                        // find out the display is real device or not 
                        if (dd.DeviceID.Contains(DIFFName))
                        {
                            // Remembers the source whose monitor DeviceID contains the panel's
                            // NAME; that source is the one whose mode gets changed.
                            combineDeviceName = d.DeviceName;
                        }
                        // Counted for every monitor, matched or not, so a panel sharing its source
                        // with a second monitor gives a count of 2.
                        MonitorDispCount++;
                    }
                    if (combineDeviceName != string.Empty)
                    {
                        // Two or more monitors are handled by SetFrequency for this source; the
                        // single-monitor case below uses ChangeDisplaySettingsEx.
                        if (MonitorDispCount >= 2)
                        {
                            // for clone mode only
                            SetFrequency(bDC, ptrMain, d.DeviceName);
                            // Ends the source walk once SetFrequency has run; no other source is
                            // looked at.
                            break;
                        }
                        else
                        {
                            // Get device current display mode
                            devMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                            // Reads the live mode of the source so that only the frequency field
                            // is changed before it is written back; dmSize is set just before so
                            // the API knows the buffer size. The success flag is discarded.
                            _ = EnumDisplaySettings(d.DeviceName, ENUM_CURRENT_SETTINGS, ref devMode);
                            //signal  
                            if (bDC)
                            {
                                ModeDescription[] modelist = null;
                                _ = GetDisplayModeList(ptrMain, out modelist, d.DeviceName);


                                List<cRate> cRates2 = [];

                                // Target rate for the DC case.
                                int minRiate2 = 60;

                                // Check device match the peak value or not  
                                if (devMode.dmDisplayFrequency == minRiate2)
                                {
                                    // Already at 60 Hz: leaves the loop without calling
                                    // ChangeDisplaySettingsEx.
                                    break;
                                }

                                // Only dmDisplayFrequency changes; resolution, depth and position
                                // stay as read by EnumDisplaySettings.
                                devMode.dmDisplayFrequency = minRiate2;
                            }
                            else
                            {
                                // perrer mode
                                int prefer_rate = 0;
                                // Takes the PreferrRate of the first INTERNAL entry from
                                // GetDiaplayInfo; that value is the rounded vSync of the panel's
                                // preferred mode.
                                foreach (Dictionary<string, string> d4 in DeviceName)
                                {
                                    if (d4["TYPE"] == "INTERNAL" && d4.Count != 0)
                                    {
                                        // The dictionary holds the rate as text, for example
                                        // "165", which parses to 165.
                                        prefer_rate = Int32.Parse(d4["PreferrRate"]);
                                        break;
                                    }
                                }
                                // Zero means no INTERNAL entry was found, and a match with the
                                // current frequency means nothing needs to change; either way the
                                // loop ends with no write.
                                if (prefer_rate == 0 || prefer_rate == devMode.dmDisplayFrequency)
                                {
                                    break;
                                }
                                devMode.dmDisplayFrequency = prefer_rate;
                            }
                            // Applies the edited mode to this source and, through
                            // CDS_UPDATEREGISTRY, also stores it in the registry; the DISP_CHANGE
                            // result is discarded.
                            _ = ChangeDisplaySettingsEx(d.DeviceName, ref devMode, IntPtr.Zero, DisplaySettingsFlags.CDS_UPDATEREGISTRY, IntPtr.Zero);
                            // Only the first matching source is changed.
                            break;
                        }
                    }
                }
                // Restores cb before the next outer EnumDisplayDevices call.
                d.cb = Marshal.SizeOf(d);
            }

            // Callers get false whichever branch ran; the only effect is the mode change itself.
            return bResult;
        }
#pragma warning restore IDE1006

        /// <summary>
        /// MonitorFriendlyName
        /// </summary>
        /// <param name="adapterId"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public static string MonitorFriendlyName(LUID adapterId, uint targetId)
        {
            // The header describes the request: size is the marshalled size of the whole struct,
            // including the 64- and 128-character Unicode buffers, type selects the target-name
            // query, and adapterId plus id name the target, as taken from a path's targetInfo.
            DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME
            {
                header =
                {
                    size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                    adapterId = adapterId,
                    id = targetId,
                    type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                }
            };

            // Fills the struct in place; the status code is not checked, so a failed call is not
            // reported to the caller.
            DisplayConfigGetDeviceInfo(ref deviceName);
            // Returns the friendly monitor name; monitorDevicePath, which the other methods split
            // on '#', is filled by the same call.
            return deviceName.monitorFriendlyDeviceName;
        }

        /// <summary>
        /// MonitorPreferMode
        /// </summary>
        /// <param name="adapterId"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public static DISPLAYCONFIG_TARGET_PREFERRED_MODE MonitorPreferMode(LUID adapterId, uint targetId)
        {
            // Same header pattern as MonitorFriendlyName, but the preferred-mode query fills
            // width, height and targetMode, whose vSyncFreq the callers turn into a preferred
            // refresh rate.
            DISPLAYCONFIG_TARGET_PREFERRED_MODE targetMode = new DISPLAYCONFIG_TARGET_PREFERRED_MODE
            {
                header =
                {
                    size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_PREFERRED_MODE)),
                    adapterId = adapterId,
                    id = targetId,
                    type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE
                }
            };

            // The status is discarded, and the struct is returned as it stands after the call;
            // callers check nothing before dividing its vSync numerator by its denominator.
            _ = DisplayConfigGetDeviceInfo(ref targetMode);
            return targetMode;
        }

        /// <summary>
        /// SetDisplayDevices
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        public static int SetDisplayDevices(DisplayConfigurationSet dc)
        {
            // Returned as 0 if the buffer-size query fails; otherwise it ends up holding the
            // status of the last SetDisplayConfig call.
            int loRes = 0;
            int numPathArrayElements;
            int numModeInfoArrayElements;
            // AllPaths lists every source-target combination, inactive ones included, so a monitor
            // that is not currently shown can still be picked for the new layout.
            if (GetDisplayConfigBufferSizes(QueryDisplayFlags.AllPaths, out numPathArrayElements, out numModeInfoArrayElements) == ERROR_SUCCESS)
            {
                var pathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                var modeInfoArray = new DisplayConfigModeInfo[numModeInfoArrayElements];
                int size32 = Marshal.SizeOf(default(DisplayConfigPathInfo));
                int size16 = Marshal.SizeOf(default(DisplayConfigModeInfo));

                // A zero pointer is passed for the topology argument, which the AllPaths query
                // requires to be null.
                IntPtr currentTopologyId = new IntPtr(0);
                // The call can shrink the two counts to what was actually written; the loops below
                // go by the updated numPathArrayElements.
                _ = QueryDisplayConfig(QueryDisplayFlags.AllPaths, ref numPathArrayElements, pathInfoArray, ref numModeInfoArrayElements, modeInfoArray, currentTopologyId);

                DisplayConfigPathInfo[] displayPathInfoArray = null;
                DisplayConfigModeInfo[] displayModeInfoArray = null;

                // One output path per requested display; the counts in the SetDisplayConfig calls
                // below assume every entry of dc found a path.
                displayPathInfoArray = new DisplayConfigPathInfo[dc.count];
                // Keeps each chosen display's preferred width and height so later displays can be
                // placed after it.
                RECT[] rect = new RECT[dc.count];
                // Two mode entries per path: the target mode at 2k and the source mode at 2k+1, so
                // path 1 points to modes 2 and 3.
                displayModeInfoArray = new DisplayConfigModeInfo[(dc.count) * 2];

                // Number of output paths filled so far and the index of the next one.
                int iCount = 0;

                // For each requested display in order, the whole path list is scanned for a target
                // with the wanted output technology.
                for (int j = 0; j < (int)dc.count; j++)
                {
                    for (int i = 0; i < numPathArrayElements; i++)
                    {
                        // Skips targets that cannot currently be driven.
                        if (pathInfoArray[i].targetInfo.targetAvailable == true)
                        {
                            //find the connector instance we need to set 
                            _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                            // The first matching path whose target is not yet used is taken; the
                            // break below keeps it to one path per entry of dc.
                            if (dc.DisplayConfig[j].Device == pathInfoArray[i].targetInfo.outputTechnology
                                && !displayPathInfoArray.Take(iCount).Any(p => p.targetInfo.id == pathInfoArray[i].targetInfo.id && p.targetInfo.adapterId.LowPart == pathInfoArray[i].targetInfo.adapterId.LowPart && p.targetInfo.adapterId.HighPart == pathInfoArray[i].targetInfo.adapterId.HighPart))
                            {
                                // The preferred mode gives both the resolution used for the source
                                // mode and the timing copied into the target mode.
                                DISPLAYCONFIG_TARGET_PREFERRED_MODE pm = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                // Copies the native path and then sets flags to 0x01, PathActive,
                                // so SetDisplayConfig turns the path on.
                                displayPathInfoArray[iCount] = pathInfoArray[i];
                                displayPathInfoArray[iCount].flags = 0x01;
                                // Stored so the placement loops below can add up widths and
                                // heights of the displays already filled.
                                rect[iCount].width = pm.width;
                                rect[iCount].height = pm.height;

                                // Target mode entry at 2*iCount carries the adapter and target id
                                // of the path plus the preferred timing.
                                displayModeInfoArray[2 * iCount].infoType = DisplayConfigModeInfoType.Target;
                                displayModeInfoArray[2 * iCount].adapterId = pathInfoArray[i].targetInfo.adapterId;
                                displayModeInfoArray[2 * iCount].id = pathInfoArray[i].targetInfo.id;
                                displayModeInfoArray[2 * iCount].targetMode = pm.targetMode;

                                // Points the path at the target mode entry written just above.
                                displayPathInfoArray[iCount].targetInfo.modeInfoIdx = (uint)(2 * iCount);
                                displayPathInfoArray[iCount].targetInfo.id = pathInfoArray[i].targetInfo.id;

                                // Source mode entry at 2*iCount+1. Its id is iCount, so each
                                // chosen path gets its own source 0, 1, 2 and so on; a separate
                                // source per path is what keeps the displays apart rather than
                                // cloned.
                                displayModeInfoArray[2 * iCount + 1].infoType = DisplayConfigModeInfoType.Source;
                                displayModeInfoArray[2 * iCount + 1].adapterId = pathInfoArray[i].sourceInfo.adapterId;
                                displayModeInfoArray[2 * iCount + 1].id = (uint)iCount;
                                // The source is sized to the target's preferred resolution at 32
                                // bpp, so the desktop area matches the panel one to one.
                                displayModeInfoArray[2 * iCount + 1].sourceMode.width = pm.width;
                                displayModeInfoArray[2 * iCount + 1].sourceMode.height = pm.height;
                                displayModeInfoArray[2 * iCount + 1].sourceMode.pixelFormat = DisplayConfigPixelFormat.Pixelformat32Bpp;

                                // Points the path at its source mode entry and gives it the same
                                // source id.
                                displayPathInfoArray[iCount].sourceInfo.modeInfoIdx = (2 * (uint)iCount) + 1;
                                displayPathInfoArray[iCount].sourceInfo.id = displayModeInfoArray[2 * iCount + 1].id;

                                // Placement reads dc.DisplayConfig[iCount], the entry at the same
                                // index as the path being filled; x is a slot number in the
                                // left-to-right order, and slot 0 sits at the origin.
                                if (dc.DisplayConfig[iCount].x == 0) //primary
                                {
                                    displayModeInfoArray[2 * iCount + 1].sourceMode.position.x = 0;
                                }
                                else //others
                                {
                                    int j3 = 0;
                                    displayModeInfoArray[2 * iCount + 1].sourceMode.position.x = 0;
                                    // The x offset is the sum of the widths in rect[0..x-1].
                                    // Example: rect[0].width 1920 and x = 1 gives 1920; with
                                    // rect[1].width 2560, x = 2 gives 4480. Slots not yet filled
                                    // still hold 0 and add nothing.
                                    for (j3 = 0; j3 < dc.DisplayConfig[iCount].x; j3++)
                                    {
                                        displayModeInfoArray[2 * iCount + 1].sourceMode.position.x += (int)rect[j3].width;
                                    }
                                }

                                // Vertical placement works the same way with y and the stored
                                // heights.
                                if (dc.DisplayConfig[iCount].y == 0) //primary
                                {
                                    displayModeInfoArray[2 * iCount + 1].sourceMode.position.y = 0;
                                }
                                else //others
                                {
                                    int j4 = 0;
                                    displayModeInfoArray[2 * iCount + 1].sourceMode.position.y = 0;
                                    // The y offset is the sum of the heights in rect[0..y-1], for
                                    // example 1080 for y = 1 below a 1080-line display.
                                    for (j4 = 0; j4 < dc.DisplayConfig[iCount].y; j4++)
                                    {
                                        displayModeInfoArray[2 * iCount + 1].sourceMode.position.y += (int)rect[j4].height;
                                    }
                                }
                                // Advances to the next output slot, and the break stops the path
                                // scan for this request so each requested display takes one path.
                                iCount++;
                                break;
                            }
                        }
                    }
                }

                // The topology of the whole request is read from the first entry only.
                if (dc.DisplayConfig[0].TopoId == DisplayConfigTopologyId.Extend)
                {
                    // The supplied arrays are used only if some display asks for a non-zero slot;
                    // otherwise Windows' own extend layout is good enough.
                    bool SetMode = false;
                    for (int i = 0; i < dc.count; i++)
                    {
                        if ((dc.DisplayConfig[i].x != 0) || (dc.DisplayConfig[i].y != 0))
                        {
                            SetMode = true;
                        }
                    }

                    if (SetMode)
                    {
                        // Applies exactly the built paths and their 2*count modes, and saves the
                        // result to the database so it is reused for this monitor set.
                        loRes = SetDisplayConfig(dc.count, displayPathInfoArray, (dc.count) * 2, displayModeInfoArray, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase);
                    }
                    else
                    {
                        // No offsets were requested, so Windows is asked for its extend topology
                        // with no arrays at all.
                        loRes = SetDisplayConfig(0, null, 0, null, SdcFlags.TopologyExtend | SdcFlags.Apply);
                    }
                }
                else if (dc.DisplayConfig[0].TopoId == DisplayConfigTopologyId.Clone)
                {
                    // For clone mode, the first two paths get the invalid mode index 0xffffffff
                    // and both are bound to source 0. Sharing one source is what duplicates the
                    // picture, and with no modes passed Windows chooses them. This needs at least
                    // two entries in the path array.
                    displayPathInfoArray[0].targetInfo.modeInfoIdx = 0xffffffff;
                    displayPathInfoArray[0].sourceInfo.modeInfoIdx = 0xffffffff;
                    displayPathInfoArray[0].sourceInfo.id = 0;
                    displayPathInfoArray[1].targetInfo.modeInfoIdx = 0xffffffff;
                    displayPathInfoArray[1].sourceInfo.modeInfoIdx = 0xffffffff;
                    displayPathInfoArray[1].sourceInfo.id = 0;

                    // Only the paths are passed; the mode array is null with count 0 because every
                    // path's mode indexes were set to invalid.
                    loRes = SetDisplayConfig(dc.count, displayPathInfoArray, 0, null, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase);
                    if (loRes != ERROR_SUCCESS)
                    {
                        // If the hand-built clone paths are rejected, Windows is asked for its own
                        // clone topology instead.
                        loRes = SetDisplayConfig(0, null, 0, null, SdcFlags.TopologyClone | SdcFlags.Apply);
                    }
                }
                else if (dc.DisplayConfig[0].TopoId == DisplayConfigTopologyId.External)
                {
                    // Same decision as the Extend branch: offsets mean the built layout is
                    // applied, no offsets mean the external topology.
                    bool SetMode = false;
                    for (int i = 0; i < dc.count; i++)
                    {
                        if ((dc.DisplayConfig[i].x != 0) || (dc.DisplayConfig[i].y != 0))
                        {
                            SetMode = true;
                        }
                    }

                    if (SetMode)
                    {
                        loRes = SetDisplayConfig(dc.count, displayPathInfoArray, (dc.count) * 2, displayModeInfoArray, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase);
                    }
                    else
                    {
                        loRes = SetDisplayConfig(0, null, 0, null, SdcFlags.TopologyExternal | SdcFlags.Apply);
                    }
                }
                else
                {
                    // Any other topology value applies the supplied paths without modes, with the
                    // first path's mode indexes set to invalid so Windows fills them in.
                    displayPathInfoArray[0].targetInfo.modeInfoIdx = 0xffffffff;
                    displayPathInfoArray[0].sourceInfo.modeInfoIdx = 0xffffffff;
                    loRes = SetDisplayConfig(dc.count, displayPathInfoArray, 0, null, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase);
                }

            }
            // A Win32 status code: 0 is success, and 0 is also returned when the buffer sizes
            // could not be read.
            return loRes;
        }

        /// <summary>
        /// SetFrequency
        /// </summary>
        /// <param name="bDC"></param>
        /// <param name="ptrMain"></param>
        /// <param name="displayID"></param>
        /// <returns></returns>
        public static int SetFrequency(bool bDC, IntPtr ptrMain, string displayID)
        {
            // Holds the status of the latest Validate or Apply call; stays 0 if nothing was
            // applied.
            int loRes = 0;
            int numPathArrayElements;
            int numModeInfoArrayElements;
            ModeDescription[] modelist = null;

            // True while no path has been edited. Either rate branch sets it to false once it has
            // changed a path, and only then does the final Apply run.
            bool bCurDC = true;

            // Fills modelist for the source named by displayID; the DC branch picks its 60 Hz
            // candidate from this list.
            _ = GetDisplayModeList(ptrMain, out modelist, displayID);


            try
            {
                // DatabaseCurrent reads the configuration stored for the current monitor set, and
                // the arrays filled here are the ones edited and applied below.
                if (GetDisplayConfigBufferSizes(QueryDisplayFlags.DatabaseCurrent, out numPathArrayElements, out numModeInfoArrayElements) == ERROR_SUCCESS)
                {
                    uint[] targetIds = new uint[numPathArrayElements];
                    var pathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                    var modeInfoArray = new DisplayConfigModeInfo[numModeInfoArrayElements];
                    int size = Marshal.SizeOf(default(DisplayConfigPathInfo));
                    int size2 = Marshal.SizeOf(default(DisplayConfigModeInfo));
                    // DatabaseCurrent needs a non-null pointer for the topology id, so a zeroed
                    // 4-byte buffer is passed and freed right after the call without being read.
                    IntPtr intPtr = Marshal.AllocHGlobal(4);
                    Marshal.Copy(new byte[] { 0, 0, 0, 0 }, 0, intPtr, 4);
                    _ = QueryDisplayConfig(QueryDisplayFlags.DatabaseCurrent, ref numPathArrayElements, pathInfoArray, ref numModeInfoArrayElements, modeInfoArray, intPtr);
                    Marshal.FreeHGlobal(intPtr);
                    // Every path in the stored configuration is visited, but only embedded
                    // DisplayPort and internal targets have their rate edited.
                    for (int i = 0; i < numPathArrayElements; i++)
                    {
                        targetIds[i] = pathInfoArray[i].targetInfo.id;
                        DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME
                        {
                            header =
                        {
                            size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                            adapterId = pathInfoArray[i].targetInfo.adapterId,
                            id = pathInfoArray[i].targetInfo.id,
                            type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                        }
                        };
                        // Fills the device path of this target; the status is ignored.
                        _ = DisplayConfigGetDeviceInfo(ref deviceName);
                        // Splits the monitor device path on '#' in the same way GetDiaplayInfo
                        // does to produce NAME.
                        string[] pathParts = deviceName.monitorDevicePath.Split(new char[] { '#' });

                        // Replaced by the path's real rate in the internal case, which is the only
                        // case that reads it.
                        int wanted_rate = 60;

                        // HDMI and external DisplayPort targets only have their names looked up;
                        // embedded DisplayPort and internal targets have their rate adjusted.
                        switch (pathInfoArray[i].targetInfo.outputTechnology)
                        {
                            case DisplayConfigVideoOutputTechnology.Hdmi:
                                {
                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                    break;
                                }
                            case DisplayConfigVideoOutputTechnology.DisplayportExternal:
                                {
                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                    break;
                                }
                            case DisplayConfigVideoOutputTechnology.DisplayportEmbedded:
                            case DisplayConfigVideoOutputTechnology.Internal:
                                {
                                    // Current rate of the path rounded to whole hertz, for example
                                    // 143981/1000 gives 144.
                                    wanted_rate = (int)Math.Round((double)pathInfoArray[i].targetInfo.refreshRate.numerator / pathInfoArray[i].targetInfo.refreshRate.denominator);

                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                    // Writes the raw rational to the console for diagnostics.
                                    Console.WriteLine("vSyncFreq.numerator = {0}, vSyncFreq.denominator = {1}",
                                        pathInfoArray[i].targetInfo.refreshRate.numerator, pathInfoArray[i].targetInfo.refreshRate.denominator);
                                    Console.Out.Flush();
                                    // With bDC false the target is the preferred rate. This branch
                                    // always leaves the switch, so the 60 Hz search below runs
                                    // only when bDC is true.
                                    if (bDC == false)
                                    {
                                        // The preferred mode's vSync is rounded the same way as
                                        // the current rate so the two can be compared in whole
                                        // hertz.
                                        var monitorPreferMode = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                        // It's only effective at AC mode
                                        int dwPreferFreq = (int)Math.Round((double)monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.numerator / monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.denominator);
                                        if (wanted_rate == dwPreferFreq)
                                        {
                                            // Already at the preferred rate: leaves the switch
                                            // without editing the path.
                                            break;
                                        }
                                        else
                                        {
                                            // The path's refreshRate and the vSync of the target
                                            // mode it indexes are both set to the preferred value
                                            // so the two agree when applied.
                                            pathInfoArray[i].targetInfo.refreshRate.numerator = monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.numerator;
                                            pathInfoArray[i].targetInfo.refreshRate.denominator = monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.denominator;

                                            modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.numerator = monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.numerator;
                                            modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.denominator = monitorPreferMode.targetMode.targetVideoSignalInfo.vSyncFreq.denominator;

                                            // Marks the arrays as edited; the AC edit is applied
                                            // without a separate Validate call.
                                            bCurDC = false;

                                            break;
                                        }
                                    }

                                    // case DC
                                    int wanted_rate60 = 60;

                                    // Already at 60 Hz, so the switch is left with nothing
                                    // changed.
                                    if (wanted_rate == wanted_rate60)
                                    {
                                        break;
                                    }

                                    // Looks for a mode whose rounded rate is 60; 60000/1001 (about
                                    // 59.94) also qualifies. Each candidate is written into the
                                    // path and its target mode and then checked with Validate.
                                    foreach (ModeDescription conf in modelist)
                                    {
                                        int freq = (int)Math.Round((double)conf.RefreshRate.Numerator / conf.RefreshRate.Denominator);
                                        if (freq == wanted_rate60)
                                        {
                                            pathInfoArray[i].targetInfo.refreshRate.numerator = (UInt32)conf.RefreshRate.Numerator;
                                            pathInfoArray[i].targetInfo.refreshRate.denominator = (UInt32)conf.RefreshRate.Denominator;

                                            modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.numerator = (UInt32)conf.RefreshRate.Numerator;
                                            modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.denominator = (UInt32)conf.RefreshRate.Denominator;

                                            loRes = SetDisplayConfig((uint)numPathArrayElements, pathInfoArray, (uint)numModeInfoArrayElements, modeInfoArray, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Validate);

                                            // The first candidate that validates is kept and the
                                            // search stops. If none validates, the arrays still
                                            // hold the last candidate written but bCurDC stays
                                            // true, so nothing is applied.
                                            if (loRes == ERROR_SUCCESS)
                                            {
                                                bCurDC = false;
                                                break;
                                            }
                                        }
                                    }
                                    // Leaves the switch after the 60 Hz search, whether or not a
                                    // candidate was accepted.
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    // Applies all paths and modes from the query, edits included, and saves them
                    // to the database; loRes becomes that call's status.
                    if (!bCurDC)
                    {
                        loRes = SetDisplayConfig((uint)numPathArrayElements, pathInfoArray, (uint)numModeInfoArrayElements, modeInfoArray, SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase);
                    }
                }
            }
            catch (Exception msg)
            {
                // An exception is only printed; loRes keeps whatever status it held when the
                // exception was thrown.
                Console.WriteLine(msg.Message);
            }
            return loRes;
        }

#pragma warning disable IDE1006
        /// <summary>
        /// GetDisplayDevices
        /// </summary>
        /// <returns></returns>
        public static int GetDisplayDevices()
        {
            // Not assigned anywhere below, so the method returns 0.
            int loRes = 0;
            int numPathArrayElements;
            int numModeInfoArrayElements;
            int iCount = 0;
            int i = 0;
            // Slot 0 receives the internal target's id and slot 1 another target's id.
            uint[] LocalMonitorHandle = new uint[4];
            // First non-internal target id seen. AllPaths lists each target once per possible
            // source, so the same id recurs and this value is used to tell a second target apart
            // from repeats of the first.
            uint duplicatedHandle = 0;
            string[] DevID = new string[4];
            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            d.cb = Marshal.SizeOf(d);
            DEVMODE devMode = new DEVMODE();

            try
            {
                // AllPaths includes inactive combinations, so targets that are not in use right
                // now also show up.
                if (GetDisplayConfigBufferSizes(QueryDisplayFlags.AllPaths, out numPathArrayElements, out numModeInfoArrayElements) == ERROR_SUCCESS)
                {
                    var pathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                    var modeInfoArray = new DisplayConfigModeInfo[numModeInfoArrayElements];
                    int size32 = Marshal.SizeOf(default(DisplayConfigPathInfo));
                    int size16 = Marshal.SizeOf(default(DisplayConfigModeInfo));

                    // Zero pointer for the topology argument, as the AllPaths query requires.
                    IntPtr currentTopologyId = new IntPtr(0);
                    _ = QueryDisplayConfig(QueryDisplayFlags.AllPaths, ref numPathArrayElements, pathInfoArray, ref numModeInfoArrayElements, modeInfoArray, currentTopologyId);

                    DisplayConfigPathInfo[] displayPathInfoArray = null;
                    DisplayConfigModeInfo[] displayModeInfoArray = null;

                    // Sized for every queried path, with two mode entries per path, the same
                    // layout SetDisplayDevices uses.
                    displayPathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                    RECT[] rect = new RECT[numPathArrayElements];
                    displayModeInfoArray = new DisplayConfigModeInfo[(numPathArrayElements) * 2];

                    i = 0;
                    for (; i < numPathArrayElements; i++)
                    {
                        // Only targets that can be driven are considered.
                        if (pathInfoArray[i].targetInfo.targetAvailable == true)
                        {
                            _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                            DISPLAYCONFIG_TARGET_PREFERRED_MODE pm = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                            // Reaching the internal target records its id and the NAME segment of
                            // its device path, then the break ends the scan; paths after it are
                            // not visited.
                            if (pathInfoArray[i].targetInfo.outputTechnology == DisplayConfigVideoOutputTechnology.Internal)
                            {
                                LocalMonitorHandle[0] = pathInfoArray[i].targetInfo.id;

                                DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME
                                {
                                    header =
                                {
                                    size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                                    adapterId = pathInfoArray[i].targetInfo.adapterId,
                                    id = pathInfoArray[i].targetInfo.id,
                                    type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                                }
                                };
                                _ = DisplayConfigGetDeviceInfo(ref deviceName);
                                string[] str = deviceName.monitorDevicePath.Split(new char[] { '#' });

                                // Index 1 of the '#' split is the same segment GetDiaplayInfo
                                // reports as NAME.
                                DevID[0] = str[1];
                                break;
                            }
                            else
                            {
                                // The first non-internal target id is kept, and a different id
                                // seen later fills slot 1 only if slot 1 is still empty.
                                if (duplicatedHandle == 0)
                                {
                                    duplicatedHandle = pathInfoArray[i].targetInfo.id;
                                }
                                else
                                {
                                    if (LocalMonitorHandle[1] == 0 && duplicatedHandle != pathInfoArray[i].targetInfo.id)
                                    {
                                        LocalMonitorHandle[1] = pathInfoArray[i].targetInfo.id;
                                    }
                                }

                                // Builds an active path with a target mode at 2*iCount and a
                                // source mode at 2*iCount+1, sized from the preferred mode, the
                                // same way SetDisplayDevices does.
                                displayPathInfoArray[iCount] = pathInfoArray[i];
                                displayPathInfoArray[iCount].flags = 0x1;
                                rect[iCount].width = pm.width;
                                rect[iCount].height = pm.height;

                                displayModeInfoArray[2 * iCount].infoType = DisplayConfigModeInfoType.Target;
                                displayModeInfoArray[2 * iCount].adapterId = pathInfoArray[i].targetInfo.adapterId;
                                displayModeInfoArray[2 * iCount].id = pathInfoArray[i].targetInfo.id;
                                displayModeInfoArray[2 * iCount].targetMode = pm.targetMode;

                                displayPathInfoArray[iCount].targetInfo.modeInfoIdx = (uint)(2 * iCount);
                                displayPathInfoArray[iCount].targetInfo.id = pathInfoArray[i].targetInfo.id;

                                displayModeInfoArray[2 * iCount + 1].infoType = DisplayConfigModeInfoType.Source;
                                displayModeInfoArray[2 * iCount + 1].adapterId = pathInfoArray[i].sourceInfo.adapterId;
                                displayModeInfoArray[2 * iCount + 1].id = (uint)iCount;
                                displayModeInfoArray[2 * iCount + 1].sourceMode.width = pm.width;
                                displayModeInfoArray[2 * iCount + 1].sourceMode.height = pm.height;
                                displayModeInfoArray[2 * iCount + 1].sourceMode.pixelFormat = DisplayConfigPixelFormat.Pixelformat32Bpp;

                                displayPathInfoArray[iCount].sourceInfo.modeInfoIdx = (2 * (uint)iCount) + 1;
                                displayPathInfoArray[iCount].sourceInfo.id = displayModeInfoArray[2 * iCount + 1].id;

                                // Advances only for non-internal targets, because the internal
                                // branch breaks out of the loop.
                                iCount++;

                            }
                        }
                    } // End of for i

                    // Settles slot 1. A non-zero duplicatedHandle that differs from the internal
                    // id wins: internal 5 and duplicated 7 gives slot 1 = 7. Otherwise slot 1 is
                    // cleared when it equals slot 0 or is already empty.
                    if ((LocalMonitorHandle[0] != duplicatedHandle) && (duplicatedHandle != 0))
                        LocalMonitorHandle[1] = duplicatedHandle;
                    else if ((LocalMonitorHandle[0] == LocalMonitorHandle[1]) || (LocalMonitorHandle[1] == 0))
                    {
                        LocalMonitorHandle[1] = 0;
                    }
                }

                // Flag 0 here, unlike the other methods, so DeviceID is the plain hardware id
                // rather than the interface path.
                for (uint dev = 0; EnumDisplayDevices(null, dev, ref d, 0); dev++)
                {
                    if (d.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
                    {
                        d.cb = Marshal.SizeOf(d);
                        // Overwrites d with the first monitor of this source, whose DeviceName
                        // looks like \\.\DISPLAY1\Monitor0. If the source has no monitor the call
                        // fails and d keeps the source name \\.\DISPLAY1.
                        _ = EnumDisplayDevices(d.DeviceName, 0, ref d, 0);
                        // Splitting \\.\DISPLAY1\Monitor0 on '\' gives "", "", ".", "DISPLAY1",
                        // "Monitor0", so str[3] is the source name in either case.
                        string[] str = d.DeviceName.Split(new char[] { '\\' });
                        // Rebuilds the source name with an explicit terminator and reads its
                        // settings, using the loop index dev as the mode number; the result is
                        // discarded.
                        _ = EnumDisplaySettings(@"\\.\" + str[3] + "\0", (int)dev, ref devMode);
                    }
                    // cb is reset because d was reused for the monitor query.
                    d.cb = Marshal.SizeOf(d);
                }
            }
            catch
            { }
            // Any exception above is swallowed, so the caller always gets 0.
            return loRes;
        }

        /// <summary>
        /// GetDiaplayInfo
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="displayConfigTopologyIds"></param>
        /// <returns></returns>
        public static string GetDiaplayInfo(out Dictionary<string, string>[] DeviceName, out DisplayConfigTopologyId displayConfigTopologyIds)
        {
            // Stays empty unless an internal or embedded DisplayPort target is found, in which
            // case it holds that target's NAME.
            string retStr = string.Empty;
            int numPathArrayElements;
            int numModeInfoArrayElements;
            // One slot per queried path, holding the path's target id.
            var monitorHandle = new uint[5];
            // All four dictionaries are created up front, so callers can test Count or
            // ContainsValue on each slot without null checks; unused slots stay empty.
            DeviceName = new Dictionary<string, string>[4];
            DeviceName[0] = [];
            DeviceName[1] = [];
            DeviceName[2] = [];
            DeviceName[3] = [];
            // Stays Zero if the buffer-size query fails.
            displayConfigTopologyIds = DisplayConfigTopologyId.Zero;

            // Two clone groups, each a list of path indexes whose sources share one source mode
            // index, meaning they show the same picture.
            List<int>[] hCloneIndexGroup = [[], []];
            int iCount = 0;
            try
            {
                // DatabaseCurrent returns the active configuration together with its topology id.
                if (GetDisplayConfigBufferSizes(QueryDisplayFlags.DatabaseCurrent, out numPathArrayElements, out numModeInfoArrayElements) == ERROR_SUCCESS)
                {
                    var pathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                    var modeInfoArray = new DisplayConfigModeInfo[numModeInfoArrayElements];
                    int size32 = Marshal.SizeOf(default(DisplayConfigPathInfo));
                    int size16 = Marshal.SizeOf(default(DisplayConfigModeInfo));
                    // A zeroed 4-byte buffer receives the topology id written by
                    // QueryDisplayConfig and is copied back before being freed.
                    IntPtr intPtr = Marshal.AllocHGlobal(4);
                    byte[] InitBytes = new byte[] { 0, 0, 0, 0 };
                    Marshal.Copy(InitBytes, 0, intPtr, 4);
                    _ = QueryDisplayConfig(QueryDisplayFlags.DatabaseCurrent, ref numPathArrayElements, pathInfoArray, ref numModeInfoArrayElements, modeInfoArray, intPtr);
                    Marshal.Copy(intPtr, InitBytes, 0, 4);
                    Marshal.FreeHGlobal(intPtr);
                    // Only the first byte is kept. The four topology values are 1, 2, 4 and 8, so
                    // a clone result of 2 reads back as bytes 02 00 00 00 and gives Clone.
                    displayConfigTopologyIds = (DisplayConfigTopologyId)InitBytes[0];

                    for (int i = 0; i < numPathArrayElements; i++)
                    {
                        // While group 0 is empty, path i is compared with every later path; on a
                        // match i is added once and each match is appended. Paths 0 and 2 sharing
                        // source mode index 1 give group 0 = [0, 2]. If nothing matches, the next
                        // i tries again.
                        if (hCloneIndexGroup[0].Count == 0)
                        {
                            for (int j = i + 1; j < numPathArrayElements; j++)
                            {
                                if (pathInfoArray[i].sourceInfo.modeInfoIdx == pathInfoArray[j].sourceInfo.modeInfoIdx)
                                {
                                    if (!hCloneIndexGroup[0].Contains(i))
                                    {
                                        hCloneIndexGroup[0].Add(i);
                                    }
                                    hCloneIndexGroup[0].Add(j);
                                }
                            }
                        }
                        else if (hCloneIndexGroup[1].Count == 0)
                        {
                            // Group 1 is built the same way, but only from paths that are not
                            // already in group 0, so the two groups never share an index.
                            if (!hCloneIndexGroup[0].Contains(i))
                            {
                                for (int j = i + 1; j < numPathArrayElements; j++)
                                {
                                    if (!hCloneIndexGroup[0].Contains(j))
                                    {
                                        if (pathInfoArray[i].sourceInfo.modeInfoIdx == pathInfoArray[j].sourceInfo.modeInfoIdx)
                                        {
                                            if (!hCloneIndexGroup[1].Contains(i))
                                            {
                                                hCloneIndexGroup[1].Add(i);
                                            }
                                            hCloneIndexGroup[1].Add(j);
                                        }
                                    }
                                }
                            }
                        }

                        // Records the target id at the path's position.
                        monitorHandle[i] = pathInfoArray[i].targetInfo.id;

                        DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME
                        {
                            header =
                        {
                            size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                            adapterId = pathInfoArray[i].targetInfo.adapterId,
                            id = pathInfoArray[i].targetInfo.id,
                            type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                        }
                        };
                        _ = DisplayConfigGetDeviceInfo(ref deviceName);
                        // The monitor device path is split on '#'; index 1 is stored as NAME and
                        // matched against monitor DeviceIDs by the callers.
                        string[] pathParts = deviceName.monitorDevicePath.Split(new char[] { '#' });

                        // Current rate from the vSync of the target mode this path indexes,
                        // rounded to whole hertz, for example 59950/1000 gives 60.
                        int dwFreq = (int)Math.Round((double)modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.numerator / modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.denominator);

                        // Only HDMI, external DisplayPort and internal or embedded DisplayPort
                        // targets get a dictionary; other technologies are skipped without
                        // advancing iCount.
                        switch (pathInfoArray[i].targetInfo.outputTechnology)
                        {
                            case DisplayConfigVideoOutputTechnology.Hdmi:
                                {
                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                    DISPLAYCONFIG_TARGET_PREFERRED_MODE pm = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                    // Dictionary.Add throws on a duplicate key, which cannot
                                    // happen here because each slot is filled once and iCount
                                    // moves on right after.
                                    DeviceName[iCount].Add("TYPE", "HDMI");
                                    DeviceName[iCount].Add("NAME", pathParts[1]);
                                    DeviceName[iCount].Add("RATE", dwFreq.ToString());

                                    // Preferred rate, rounded the same way as RATE, from the
                                    // target's preferred mode.
                                    int PreferFreq = (int)Math.Round((double)pm.targetMode.targetVideoSignalInfo.vSyncFreq.numerator / pm.targetMode.targetVideoSignalInfo.vSyncFreq.denominator);
                                    DeviceName[iCount].Add("PreferrRate", PreferFreq.ToString());

                                    // CLONE is "1" for a member of group 0, "2" for group 1, and
                                    // "0" when the display shares its source with no other.
                                    if (hCloneIndexGroup[0].Count != 0 && hCloneIndexGroup[0].Contains(i))
                                    {
                                        DeviceName[iCount].Add("CLONE", "1");
                                    }
                                    else
                                    {
                                        if (hCloneIndexGroup[1].Count != 0 && hCloneIndexGroup[1].Contains(i))
                                        {
                                            DeviceName[iCount].Add("CLONE", "2");
                                        }
                                        else
                                        {
                                            DeviceName[iCount].Add("CLONE", "0");
                                        }
                                    }
                                    // Moves to the next free dictionary for the next recognized
                                    // output.
                                    iCount++;
                                    break;
                                }
                            case DisplayConfigVideoOutputTechnology.DisplayportExternal:
                                {
                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                    DISPLAYCONFIG_TARGET_PREFERRED_MODE pm2 = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                    // Same keys as the HDMI case, with TYPE set to "DP".
                                    DeviceName[iCount].Add("TYPE", "DP");
                                    DeviceName[iCount].Add("NAME", pathParts[1]);
                                    DeviceName[iCount].Add("RATE", dwFreq.ToString());
                                    int PreferFreq2 = (int)Math.Round((double)pm2.targetMode.targetVideoSignalInfo.vSyncFreq.numerator / pm2.targetMode.targetVideoSignalInfo.vSyncFreq.denominator);
                                    DeviceName[iCount].Add("PreferrRate", PreferFreq2.ToString());


                                    if (hCloneIndexGroup[0].Count != 0 && hCloneIndexGroup[0].Contains(i))
                                    {
                                        DeviceName[iCount].Add("CLONE", "1");
                                    }
                                    else
                                    {
                                        if (hCloneIndexGroup[1].Count != 0 && hCloneIndexGroup[1].Contains(i))
                                        {
                                            DeviceName[iCount].Add("CLONE", "2");
                                        }
                                        else
                                        {
                                            DeviceName[iCount].Add("CLONE", "0");
                                        }
                                    }
                                    iCount++;
                                    break;
                                }
                            case DisplayConfigVideoOutputTechnology.DisplayportEmbedded:
                            case DisplayConfigVideoOutputTechnology.Internal:
                                {
                                    _ = MonitorFriendlyName(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                    DISPLAYCONFIG_TARGET_PREFERRED_MODE pmInternal = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);
                                    // TYPE is "INTERNAL" for both embedded DisplayPort and
                                    // internal targets; SetMonitorRate and BackupRefreshRate look
                                    // for exactly this value.
                                    DeviceName[iCount].Add("TYPE", "INTERNAL");
                                    DeviceName[iCount].Add("NAME", pathParts[1]);
                                    DeviceName[iCount].Add("RATE", dwFreq.ToString());
                                    int PreferFreq4 = (int)Math.Round((double)pmInternal.targetMode.targetVideoSignalInfo.vSyncFreq.numerator / pmInternal.targetMode.targetVideoSignalInfo.vSyncFreq.denominator);
                                    DeviceName[iCount].Add("PreferrRate", PreferFreq4.ToString());
                                    // The panel's NAME becomes the return value; if several
                                    // internal targets exist, the last one visited wins.
                                    retStr = pathParts[1];

                                    if (hCloneIndexGroup[0].Count != 0 && hCloneIndexGroup[0].Contains(i))
                                    {
                                        DeviceName[iCount].Add("CLONE", "1");
                                    }
                                    else
                                    {
                                        if (hCloneIndexGroup[1].Count != 0 && hCloneIndexGroup[1].Contains(i))
                                        {
                                            DeviceName[iCount].Add("CLONE", "2");
                                        }
                                        else
                                        {
                                            // An internal panel in neither group is still marked
                                            // "1", unlike the HDMI and DP cases, which use "0".
                                            DeviceName[iCount].Add("CLONE", "1");
                                        }
                                    }
                                    iCount++;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception msg)
            {
                // Exceptions are only printed; the dictionaries keep whatever was filled before
                // the throw.
                Console.WriteLine(msg.Message);
            }
            return retStr;
        }
#pragma warning restore IDE1006

        /// <summary>
        /// GetPanelInformation
        /// </summary>
        /// <param name="DeviceName"></param>
        public static void GetPanelInformation(out Dictionary<string, string> DeviceName)
        {
            string retStr = string.Empty;

            // An empty dictionary on return means no available internal or embedded DisplayPort
            // target was found.
            DeviceName = [];
            int PreferFreq3 = 0;

            try
            {
                // AllPaths is used so that the panel is found even when it is not part of the
                // desktop.
                if (GetDisplayConfigBufferSizes(QueryDisplayFlags.AllPaths, out int numPathArrayElements, out int numModeInfoArrayElements) == ERROR_SUCCESS)
                {
                    var pathInfoArray = new DisplayConfigPathInfo[numPathArrayElements];
                    var modeInfoArray = new DisplayConfigModeInfo[numModeInfoArrayElements];

                    // Zero pointer for the topology argument, as the AllPaths query requires.
                    IntPtr currentTopologyId = new IntPtr(0);
                    _ = QueryDisplayConfig(QueryDisplayFlags.AllPaths, ref numPathArrayElements, pathInfoArray, ref numModeInfoArrayElements, modeInfoArray, currentTopologyId);

                    for (int i = 0; i < numPathArrayElements; i++)
                    {
                        // Only targets that can be driven are considered.
                        if (pathInfoArray[i].targetInfo.targetAvailable == true)
                        {
                            switch (pathInfoArray[i].targetInfo.outputTechnology)
                            {
                                case DisplayConfigVideoOutputTechnology.DisplayportEmbedded:
                                case DisplayConfigVideoOutputTechnology.Internal:
                                    {
                                        DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME
                                        {
                                            header =
                                            {
                                                size = (UInt32)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                                                adapterId = pathInfoArray[i].targetInfo.adapterId,
                                                id = pathInfoArray[i].targetInfo.id,
                                                type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                                            }
                                        };
                                        _ = DisplayConfigGetDeviceInfo(ref deviceName);
                                        string[] pathParts = deviceName.monitorDevicePath.Split(new char[] { '#' });

                                        int dwFreq = 0;
                                        // The status is compared for equality, so only a status of
                                        // exactly InUse counts. The mode array is indexed only in
                                        // that case, because an inactive path's modeInfoIdx does
                                        // not point to its mode.
                                        if (pathInfoArray[i].targetInfo.statusFlags == DisplayConfigTargetStatus.InUse)
                                        {
                                            dwFreq = (int)Math.Round((double)modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.numerator / modeInfoArray[pathInfoArray[i].targetInfo.modeInfoIdx].targetMode.targetVideoSignalInfo.vSyncFreq.denominator);
                                        }

                                        DISPLAYCONFIG_TARGET_PREFERRED_MODE pmInternal = MonitorPreferMode(pathInfoArray[i].targetInfo.adapterId, pathInfoArray[i].targetInfo.id);

                                        // Preferred rate of the panel, rounded to whole hertz.
                                        PreferFreq3 = (int)Math.Round((double)pmInternal.targetMode.targetVideoSignalInfo.vSyncFreq.numerator / pmInternal.targetMode.targetVideoSignalInfo.vSyncFreq.denominator);

                                        // The first internal path found fills the dictionary with
                                        // ACTIVE "0" and RATE 0, as a fallback in case no path for
                                        // the panel is in use.
                                        if (DeviceName.Count == 0)
                                        {
                                            DeviceName.Add("TYPE", "INTERNAL");
                                            DeviceName.Add("NAME", pathParts[1]);
                                            DeviceName.Add("RATE", dwFreq.ToString());
                                            DeviceName.Add("ACTIVE", "0");
                                            DeviceName.Add("PreferrRate", PreferFreq3.ToString());
                                        }
                                        // A path in use replaces the fallback with ACTIVE "1" and
                                        // the live rate, and returns at once, so the first in-use
                                        // internal path wins.
                                        if (pathInfoArray[i].targetInfo.statusFlags == DisplayConfigTargetStatus.InUse)
                                        {
                                            DeviceName.Clear();
                                            DeviceName.Add("TYPE", "INTERNAL");
                                            DeviceName.Add("NAME", pathParts[1]);
                                            DeviceName.Add("RATE", dwFreq.ToString());
                                            DeviceName.Add("ACTIVE", "1");
                                            DeviceName.Add("PreferrRate", PreferFreq3.ToString());
                                            return;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception msg)
            {
                // Exceptions are only printed; the dictionary keeps whatever it held.
                Console.WriteLine(msg.Message);
            }
            return;
        }

        /// <summary>
        /// GetPanelInfo
        /// </summary>
        /// <param name="ptrMain"></param>
        /// <param name="bActive"></param>
        /// <param name="ACfeg"></param>
        /// <param name="DCfeg"></param>
        /// <param name="Curfeq"></param>
        /// <param name="name"></param>
        public static void GetPanelInfo(IntPtr ptrMain, out bool bActive, out int ACfeg, out int DCfeg, out int Curfeq, out string name)
        {
            // These defaults are what the caller gets when the panel is not active or no matching
            // source is found.
            bActive = false;
            ACfeg = 0;
            DCfeg = 0;
            Curfeq = 0;
            name = string.Empty;
            Dictionary<string, string>[] DeviceName = new Dictionary<string, string>[4];
            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
            d.cb = Marshal.SizeOf(d);
            dd.cb = Marshal.SizeOf(dd);

            DEVMODE devMode = new DEVMODE();

            string combineDeviceName = string.Empty;

            Dictionary<string, string> dicPanel = [];

            // Fills dicPanel from the CCD paths; it is empty when no internal panel is available.
            GetPanelInformation(out dicPanel);

            // Count is checked first so the ACTIVE lookup never runs on an empty dictionary; an
            // inactive panel leaves every out value at its default except none.
            if (dicPanel.Count > 0 && dicPanel["ACTIVE"] == "1")
            {
                name = dicPanel["NAME"];
                bActive = true;
                // Flag 1 makes DeviceID the monitor interface path, the form NAME was taken from.
                for (uint devNum = 0; EnumDisplayDevices(null, devNum, ref d, 1); devNum++)
                {
                    if (d.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
                    {
                        d.cb = Marshal.SizeOf(d);
                        dd.cb = d.cb;
                        for (uint devNum2 = 0; EnumDisplayDevices(d.DeviceName, devNum2, ref dd, 1); devNum2++)
                        {
                            // Remembers the source driving the panel by finding NAME inside a
                            // monitor's DeviceID.
                            if (dd.DeviceID.Contains(dicPanel["NAME"]))
                            {
                                combineDeviceName = d.DeviceName;
                            }
                        }
                        if (combineDeviceName != string.Empty)
                        {
                            // dmSize has to be set before EnumDisplaySettings so the API knows the
                            // buffer size.
                            devMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                            _ = EnumDisplaySettings(d.DeviceName, ENUM_CURRENT_SETTINGS, ref devMode);
                            // Current refresh rate of the source in hertz, as reported by the GDI
                            // mode.
                            Curfeq = devMode.dmDisplayFrequency;

                            ModeDescription[] modelist = null;

                            // Fills modelist with the modes the source offers; the lowest and
                            // highest rates in it become DCfeg and ACfeg.
                            _ = GetDisplayModeList(ptrMain, out modelist, d.DeviceName);

                            // The minimum starts at 600 and the maximum at 0, so the first mode
                            // sets both. Rates 60, 120 and 165 give DCfeg 60 and ACfeg 165; a list
                            // with no rate below 600 leaves DCfeg at 0.
                            int minRiate2 = 600;
                            int maxRiate2 = 0;

                            foreach (ModeDescription conf in modelist)
                            {
                                int freq = (int)Math.Round((double)conf.RefreshRate.Numerator / conf.RefreshRate.Denominator);
                                if (minRiate2 > freq)
                                {
                                    minRiate2 = freq;//get DC configue
                                    DCfeg = freq;
                                }
                                if (maxRiate2 < freq)
                                {
                                    maxRiate2 = freq;//get AC configue
                                    ACfeg = freq;
                                }
                            }
                            // Returns after the first source that drives the panel.
                            return;
                        }
                        // Restores cb before the next EnumDisplayDevices call.
                        d.cb = Marshal.SizeOf(d);
                    }
                }
            }
        }

        /// <summary>
        /// BackupRefreshRate
        /// </summary>
        public static void BackupRefreshRate()
        {
            int iRate = 0;
            Dictionary<string, string>[] DeviceName = new Dictionary<string, string>[4];
            DisplayConfigTopologyId displayConfigTopologyIds = DisplayConfigTopologyId.Zero;

            // Only the dictionaries are used; the returned name and topology are not needed here.
            _ = GetDiaplayInfo(out DeviceName, out displayConfigTopologyIds);

            // The first non-empty INTERNAL entry is used; Count is checked before the TYPE lookup,
            // so empty slots are skipped.
            foreach (Dictionary<string, string> dic in DeviceName)
            {
                if (dic.Count != 0 && dic["TYPE"] == "INTERNAL")
                {
                    // RATE is the panel's current rate rounded to whole hertz, for example "144".
                    iRate = Int32.Parse(dic["RATE"]);

                    // Opens a fixed subkey under HKEY_CURRENT_USER\SOFTWARE for writing; the key
                    // must already exist, because OpenSubKey does not create it.
                    RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GCC", true);
                    // An int value is stored as a REG_DWORD named RefreshRate.
                    reg.SetValue("RefreshRate", iRate);
                    reg.Close();
                    break;
                }
            }
        }

        /// <summary>
        /// MonitorRateMoreThan1
        /// </summary>
        /// <param name="ptrMain"></param>
        /// <returns></returns>
        public static bool MonitorRateMoreThan1(IntPtr ptrMain)
        {
            bool bResult = false;
            try
            {
                Dictionary<string, string>[] DeviceName = new Dictionary<string, string>[4];
                DisplayConfigTopologyId displayConfigTopologyIds = DisplayConfigTopologyId.Internal;
                DISPLAY_DEVICE d = new DISPLAY_DEVICE();
                DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
                d.cb = Marshal.SizeOf(d);
                dd.cb = Marshal.SizeOf(dd);
                DEVMODE devMode = new DEVMODE();
                string DIFFName = string.Empty;
                string combineDeviceName = string.Empty;
                int MonitorDispCount = 0;

                // Gets the panel's NAME and the topology in the same way as SetMonitorRate, with
                // the same early returns for no internal panel or the External topology.
                DIFFName = GetDiaplayInfo(out DeviceName, out displayConfigTopologyIds);
                if (!DeviceName.Any(x => x.ContainsValue("INTERNAL")))
                {
                    return bResult;
                }
                if (displayConfigTopologyIds == DisplayConfigTopologyId.External)
                {
                    return bResult;
                }
                // Flag 1 gives interface paths in DeviceID, which are matched against NAME below.
                for (uint devNum = 0; EnumDisplayDevices(null, devNum, ref d, 1); devNum++)
                {
                    if (d.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
                    {
                        d.cb = Marshal.SizeOf(d);
                        dd.cb = d.cb;
                        for (uint devNum2 = 0; EnumDisplayDevices(d.DeviceName, devNum2, ref dd, 1); devNum2++)
                        {
                            // Marks the source that drives the panel.
                            if (dd.DeviceID.Contains(DIFFName))
                                combineDeviceName = d.DeviceName;

                            MonitorDispCount++;
                        }
                        if (combineDeviceName != string.Empty)
                        {
                            // Reads the live mode of the matched source; the result is not used in
                            // the rate count below.
                            _ = EnumDisplaySettings(d.DeviceName, ENUM_CURRENT_SETTINGS, ref devMode);

                            ModeDescription[] modelist = null;

                            // Fills modelist with the modes of the matched source.
                            _ = GetDisplayModeList(ptrMain, out modelist, d.DeviceName);
                            List<cRate> cRates2 = [];
                            ArrayList arrayList = [];

                            // Collects the distinct rounded rates. ArrayList.Contains compares the
                            // boxed ints by value, so 59.94 and 60 both round to 60 and count
                            // once.
                            foreach (ModeDescription conf in modelist)
                            {
                                int freq = (int)Math.Round((double)conf.RefreshRate.Numerator / conf.RefreshRate.Denominator);

                                if (!arrayList.Contains(freq))
                                {
                                    arrayList.Add(freq);
                                }
                            }

                            // Logs how many distinct rates were found.
                            Loggin.Save_to_Log("[NB]TotalRate count : ", arrayList.Count.ToString());

                            // True when the panel supports more than one rate, for example {60,
                            // 165}; a single rate gives false.
                            bResult = (arrayList.Count > 1) ? true : false;
                            // Only the first source that drives the panel is examined.
                            break;
                        }
                    }
                    // Restores cb before the next EnumDisplayDevices call.
                    d.cb = Marshal.SizeOf(d);
                }
            }
            catch
            { }
            return bResult;
        }
        /// <summary>
        /// Plain holder with a rate and the numerator and denominator of a rational.
        /// </summary>
        private class cRate
        {

            public cRate()
            {
            }

            public int iRate { get; set; }

            public int Numerator { get; set; }

            public int Denominator { get; set; }
        }

    }

}
