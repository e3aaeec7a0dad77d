/*
 * Reads firmware version and code information for two MCU targets, 5701 and 5702, and for a USB
 * HID dongle. Initial resets the cached state, creates the WMI accessor through Init, and reads
 * both versions with SMBus block reads. Only if the BIOS ID qualifies and at least one version
 * read succeeded does it scan the memory window from 0xFF000000 for a code list. Last, it asks the
 * dongle for its version through GHidApi.dll. The Is*Existed methods only read what Initial
 * cached, so Initial must run first.
 */
using System;
using System.Linq;
using System.Text;
using Norrano.WmiAcpi;
using Norrano.WmiAcpi.MCU;

using System.Runtime.InteropServices;


using McuFwUpdate.IT8297;



namespace McuFwUpdate
{
    /// <summary>
    /// Holds the results of one detection pass. The query methods report false until Initial has
    /// filled the fields.
    /// </summary>
    public class FwUpdate
    {
        #region Members
        /// <summary>
        /// Created once by Init and reused by later Initial calls, so the WMI instance lookup in
        /// its constructor runs once per FwUpdate.
        /// </summary>
        private McuFwUpdateGAS1 m_McuFwUpdateGAS1;
        /// <summary>
        /// Set by FindFwc when a matching code is found. Is5701Existed and Is5702Existed report a
        /// result only when this flag and the matching version flag are both true.
        /// </summary>
        private bool m_Fwc_5701_Flag;
        private bool m_Fwc_5702_Flag;
        /// <summary>
        /// The last matching code dword found for this target by FindFwc; when the list holds
        /// several matches, the later one wins.
        /// </summary>
        private uint m_Fwc_5701;
        private uint m_Fwc_5702;
        private string m_strVer_5701;//address :0x90, CPU side
        private string m_strVer_5702;//address :0xC8, MCU side
        /// <summary>
        /// True when the SMBus version read succeeded. It also decides, with the other version
        /// flag, whether FindFwc runs at all.
        /// </summary>
        private bool m_Ver_5701_Flag;
        private bool m_Ver_5702_Flag;
        /// <summary>
        /// Result of ConnectDongle_5702. IsDongle5702Existed tests m_Ddongle_5702 &gt; 0 instead of
        /// this flag.
        /// </summary>
        private bool m_Dongle_5702_Flag;
        /// <summary>
        /// Raw FW_Ver dword from the dongle report; it is 0 when the dongle was not read.
        /// </summary>
        private uint m_Ddongle_5702;
        #endregion

        /// <summary>
        /// Dword signatures that FindFwc compares against memory reads exactly as read, with no
        /// byte swapping.
        /// </summary>
        enum HEADER_SIGNATURE
        {
            END_OF_LIST = 0,
            INFOBLOCK_SIGNATURE = 0x4856465F,   //'_FVH'
            NORRANO_FW_HEADER_SIGNATURE = 0x61C0F511,
            HEADER_SIGNATURE_NIBBLE = 0x41825F0A,
            HEADER_SIGNATURE_NIBBLE_FWCODE_LIMIT = 0x43574624,
        };


        /// <summary>
        /// Runs detection in a fixed order: reset state, read both versions, scan memory only when
        /// the BIOS ID qualifies and a version was read, then query the dongle. It always returns
        /// true; the outcome is exposed through the Is*Existed methods.
        /// </summary>
        public bool Initial()
        {
            bool ret = true;
            this.m_Fwc_5701_Flag = false;
            this.m_Fwc_5702_Flag = false;
            this.m_Fwc_5701 = 0;
            this.m_Fwc_5702 = 0;
            this.m_strVer_5701 = string.Empty;
            this.m_strVer_5702 = string.Empty;
            this.m_Ver_5701_Flag = false;
            this.m_Ver_5702_Flag = false;
            this.m_Dongle_5702_Flag = false;
            this.m_Ddongle_5702 = 0;
            //
            // Init global variant
            //
            this.Init();


            //
            // Step 1. Get Version
            //
            this.m_Ver_5701_Flag = this.GetVersion_5701(out this.m_strVer_5701);
            // Both version reads must come before the scan, because the check below uses their
            // flags to decide whether to scan.
            this.m_Ver_5702_Flag = this.GetVersion_5702(out this.m_strVer_5702);
            //
            // Step 2. Find FW Code from Mother Board BIOS
            //
            if (this.IsSupported())
            {

                if (this.m_Ver_5701_Flag || this.m_Ver_5702_Flag)
                {
                    FindFwc();
                }
            }
            //
            // Step 3. Find FW Code from Dongle
            //
            try
            {
                // Runs whether or not the memory scan ran. Only a missing GHidApi.dll is caught
                // here, so other interop failures reach the caller.
                this.m_Dongle_5702_Flag = ConnectDongle_5702();
            }
            catch (DllNotFoundException)
            {
                // Without GHidApi.dll there is no dongle to read.
            }

            return ret;
        }

        /// <summary>
        /// Reports a result only when both the version read and the code search succeeded for this
        /// target. FwCode is formatted as 0x followed by eight uppercase hex digits, for example
        /// 0x0C000301.
        /// </summary>
        public bool Is5701Existed(out string FwCode, out string version)
        {
            bool result = false;
            string CastToHex = string.Empty;
            FwCode = string.Empty;
            version = string.Empty;

            if (this.m_Ver_5701_Flag && this.m_Fwc_5701_Flag)
            {
                CastToHex = this.m_Fwc_5701.ToString("X8");
                CastToHex = "0x" + CastToHex;
                FwCode = CastToHex;
                version = this.m_strVer_5701;
                result = m_Ver_5701_Flag;
            }

            return result;
        }

        /// <summary>
        /// Same rules as Is5701Existed, applied to the 5702 fields.
        /// </summary>
        public bool Is5702Existed(out string FwCode, out string version)
        {
            bool result = false;
            string CastToHex = string.Empty;
            FwCode = string.Empty;
            version = string.Empty;

            if (this.m_Ver_5702_Flag && this.m_Fwc_5702_Flag)
            {
                CastToHex = this.m_Fwc_5702.ToString("X8");
                CastToHex = "0x" + CastToHex;
                FwCode = CastToHex;
                version = this.m_strVer_5702;
                result = this.m_Ver_5702_Flag;
            }

            return result;
        }

        public bool IsDongle5702Existed(out string version)
        {
            bool result = false;
            string CastToHex = string.Empty;
            version = string.Empty;

            if (this.m_Ddongle_5702 > 0)
            {
                byte[] sourceData = BitConverter.GetBytes(this.m_Ddongle_5702);
                byte str = sourceData[0];
                string pParse = string.Empty;
                string pValue = string.Empty;

                for (ushort i = 0; i < 4; i++)
                {
                    str = (byte)(sourceData[i]);
                    pValue = str.ToString();

                    if (i < 3)
                    {
                        pParse += (pValue + '.');
                    }
                    else
                    {
                        pParse += (pValue);
                    }
                }

                version = pParse;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Clears the code results and creates the WMI accessor on first use. The accessor must
        /// exist before the version reads, IsSupported and FindFwc run.
        /// </summary>
        private bool Init()
        {
            bool ret = true;
            this.m_Fwc_5701_Flag = false;
            this.m_Fwc_5702_Flag = false;
            this.m_Fwc_5701 = 0;
            this.m_Fwc_5702 = 0;
            //
            // Init McuFwUpdateGAS1 object
            //
            if (this.m_McuFwUpdateGAS1 == null)
            {
                this.m_McuFwUpdateGAS1 = new McuFwUpdateGAS1();
            }


            return ret;
        }

        //
        // FW Code Flow Chart
        //
        private bool IsSupported()
        {
            bool result = false;
            //
            // Follow Step 1
            //
            string strBiosId = string.Empty;

            // Gives false when the BIOS ID cannot be read or is empty; otherwise it is true only
            // for the two prefixes below.
            if (this.m_McuFwUpdateGAS1.WmiGetBiosId(out strBiosId))
            {
                // Compares only the first five characters, so "8ARPL123" is compared as "8ARPL".
                strBiosId = (strBiosId.Length > 5) ? strBiosId.Substring(0, 5) : strBiosId;

                if (strBiosId == "8ARPL" || strBiosId == "8ARPT")
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        //
        // FW Code Flow Chart
        //
        private bool FindFwc()
        {
            // Scans the window from 0xFF000000 in 0x1000 steps for a block whose dword at +40
            // matches INFOBLOCK_SIGNATURE and whose header, at the word offset stored at +52,
            // matches NORRANO_FW_HEADER_SIGNATURE. Inside that block it walks a chain of entries,
            // starting at the word offset stored at +48. At the first entry carrying both nibble
            // signatures, it sorts up to 16 listed dwords into the 5701 or 5702 code. Returns true
            // only if some listed dword matched.
            bool ret = false;
            uint Ver = 0;
            // Offset of the current block from 0xFF000000. The outer loop stops at 0x1000000, the
            // end of the window.
            uint OffsetAddress = 0;
            // Entry offset relative to the block start. It is not reset per block; the outer loop
            // ends after the first block whose header signature matches.
            uint Addr = 0;
            uint Data = 0;
            byte count = 0;
            byte i = 0;
            bool isCheckPAK_MGMT_Success = false;
            bool isMCUHeaderFound = false;
            ushort toffsetbhi_offset = 0;
            ushort otabmcu_offset = 0;

            uint Addr_NextHeaderNibble = 0;
            uint typeHeaderNibble = 0;

            do
            {
                //
                // Step 1-2
                //
                this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + 40, out Data);


                if (Data == (uint)HEADER_SIGNATURE.INFOBLOCK_SIGNATURE)
                {
                    // Ver serves as the block length: it bounds the entry walk and is the step to
                    // the next block.
                    this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + 32, out Ver);
                    this.m_McuFwUpdateGAS1.MemReadWord(0xFF000000 + OffsetAddress + 52, out (toffsetbhi_offset));
                    //
                    // Step 1-3
                    //
                    this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + toffsetbhi_offset, out Data);
                    //
                    // Step 1-4
                    //
                    if (Data == (uint)HEADER_SIGNATURE.NORRANO_FW_HEADER_SIGNATURE)
                    {

                        // Setting this ends the outer loop after this block, whether or not an MCU
                        // entry is found inside it.
                        isCheckPAK_MGMT_Success = true;
                        //
                        // Step 1-5 
                        //
                        this.m_McuFwUpdateGAS1.MemReadWord(0xFF000000 + OffsetAddress + 48, out (otabmcu_offset));
                        // The walk continues while Addr + 3 < Ver. With Ver 0x10000, the last
                        // entry may start at 0xFFFC.
                        Addr += otabmcu_offset;
                        //
                        // Step 1-6 ~ Step2
                        //
                        do
                        {
                            // An entry is recognized by its first dword together with the dword 28
                            // bytes in; both must match.
                            this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + Addr, out Data);
                            this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + Addr + 28, out (typeHeaderNibble));

                            if (Data == ((uint)HEADER_SIGNATURE.HEADER_SIGNATURE_NIBBLE) &&
                                typeHeaderNibble == ((uint)HEADER_SIGNATURE.HEADER_SIGNATURE_NIBBLE_FWCODE_LIMIT))
                            {
                                isMCUHeaderFound = true;
                                #region DS
                                //
                                // Step 3
                                this.m_McuFwUpdateGAS1.MemReadByte(0xFF000000 + OffsetAddress + Addr + 28 + 6, out (count));

                                // The count byte sits at +34 in the entry. A count of 0 or above
                                // 16 stops the walk with no code recorded, and isMCUHeaderFound
                                // still ends the outer loop.
                                if (count == 0 || count > 16)
                                {
                                    break;
                                }
                                //
                                // Step 4
                                for (i = 0; i < count; i++)
                                {
                                    // The listed dwords start at +44, four bytes apart. With a
                                    // count of 3, the reads are at +44, +48 and +52.
                                    this.m_McuFwUpdateGAS1.MemReadDword((uint)(0xFF000000 + OffsetAddress + Addr + 28 + 16 + (i * 4)), out (Data));

                                    // A dword in neither set is skipped; a later match for the
                                    // same target overwrites an earlier one.
                                    if (Data == 0x06000301 ||
                                        Data == 0x07000301 ||
                                        Data == 0x08000301 ||
                                        Data == 0x09000301 ||
                                        Data == 0x0A000301 ||
                                        Data == 0x0B000301 ||
                                        Data == 0x0C000301 ||
                                        Data == 0x0E000301)

                                    {
                                        this.m_Fwc_5701_Flag = true;
                                        this.m_Fwc_5701 = Data;
                                        ret = true;
                                    }
                                    else if (Data == 0x05000201 ||
                                        Data == 0x0C000201 ||
                                        Data == 0x0D000201 ||
                                        Data == 0x0F000201)
                                    {
                                        this.m_Fwc_5702_Flag = true;
                                        this.m_Fwc_5702 = Data;
                                        ret = true;
                                    }
                                } // end for loop

                                //
                                // FW file detect result is pass
                                //
                                break; //avoid to search further device
                                #endregion

                            }
                            else
                            {
                                // Size of the current entry, read from +20 and used to step to the
                                // next entry.
                                this.m_McuFwUpdateGAS1.MemReadDword(0xFF000000 + OffsetAddress + Addr + 20, out (Addr_NextHeaderNibble));
                                // Masks to 24 bits and rounds up to a multiple of 8. For example,
                                // 0x13 becomes 0x18. A size of 0 ends the walk of this block.
                                Addr_NextHeaderNibble = ((Addr_NextHeaderNibble & 0xFFFFFF) + 7) & (~7u);
                                if (Addr_NextHeaderNibble == 0) break;
                                // For example, with Addr 0x100 and a stored size of 0x13, the next
                                // entry is read at 0x118.
                                Addr += Addr_NextHeaderNibble;
                            }

                        } while ((Addr + 3) < Ver);

                    } // end if(Data == NORRANO_FW_HEADER_SIGNATURE)
                    // A block length of 0 steps on by 0x1000, as for a block without the signature.
                    OffsetAddress += (Ver == 0) ? 0x1000u : Ver;
                }
                else//if(Data == INFOBLOCK_SIGNATURE)
                {
                    // Offsets are checked every 0x1000 bytes until an info block is found.
                    OffsetAddress += 0x1000;
                }
            }
            while (isCheckPAK_MGMT_Success == false && isMCUHeaderFound == false && OffsetAddress < 0x1000000);

            return ret;
        }

        /// <summary>
        /// Reads through the WMI SMBus method with bus 0x14, address 0x90 and command 0xEC. The
        /// version stays empty when the read throws or yields 0.
        /// </summary>
        private bool GetVersion_5701(out string version)
        {
            uint pGetData = 0;
            string pGetVersion = string.Empty;
            version = pGetVersion;

            bool ret = this.m_McuFwUpdateGAS1.SMBBlockRead(0x14, 0x90, 0xEC, out (pGetData), out (pGetVersion));

            if (ret)
            {
                version = pGetVersion;
            }
            return ret;
        }
        /// <summary>
        /// Same read as GetVersion_5701, but at address 0xC8.
        /// </summary>
        private bool GetVersion_5702(out string version)
        {
            bool ret = false;

            uint pGetData = 0;
            string pGetVersion = string.Empty;
            version = pGetVersion;

            ret = this.m_McuFwUpdateGAS1.SMBBlockRead(0x14, 0xC8, 0xEC, out (pGetData), out (pGetVersion));

            if (ret)
            {
                version = pGetVersion;
            }
            return ret;
        }

        #region For 5702 dongle only.
        /// <summary>
        /// Connects to the HID device with fixed vendor, product, usage page and usage values, then
        /// reads one 64-byte report to get the dongle version. Returns false when no matching
        /// device is found or when the read returns 0 or less.
        /// </summary>
        private bool ConnectDongle_5702()
        {
            bool ret = false;
            McuFwUpdate.IT8297.HID_ReportByteLengt[] pLengthInfo = new McuFwUpdate.IT8297.HID_ReportByteLengt[256];

            // 64 bytes, the size of LEDBox_IT8297_Info, so the marshaled structure covers the
            // whole buffer.
            byte[] Buffer = new byte[0x40];   // request and return buffer

            //
            // Using the wanted pid vid to get the if the device exists.
            //
            if (InvkGHidApi.ConnectDevice(0x0414, 0xA100, 0xFF89, 0xCC, pLengthInfo) > 0)
            {
                #region Get Dongle Version

                McuFwUpdate.IT8297.LEDBox_IT8297_Info RespIT8297_ColorSet;
                RespIT8297_ColorSet.ReportId = 0;
                RespIT8297_ColorSet.Product = 0;
                RespIT8297_ColorSet.DeviceNum = 0;
                RespIT8297_ColorSet.TotalLED = 0;
                RespIT8297_ColorSet.FW_Ver = 0;
                RespIT8297_ColorSet.Reserve0 = 0;
                RespIT8297_ColorSet.Reserve1 = 0;
                RespIT8297_ColorSet.Parameter.Zone_Sel0 = 0;
                RespIT8297_ColorSet.Parameter.Zone_Sel1 = 0;
                RespIT8297_ColorSet.Parameter.Reserve0 = 0;
                RespIT8297_ColorSet.Parameter.Mode_Sel = 0;
                RespIT8297_ColorSet.Parameter.MaxBrightness = 0;
                RespIT8297_ColorSet.Parameter.MinBrightness = 0;
                RespIT8297_ColorSet.Parameter.dwColor0 = 0;
                RespIT8297_ColorSet.Parameter.dwColor1 = 0;
                RespIT8297_ColorSet.Parameter.wTime_base0 = 0;
                RespIT8297_ColorSet.Parameter.wTime_base1 = 0;
                RespIT8297_ColorSet.Parameter.wTime_base2 = 0;
                RespIT8297_ColorSet.Parameter.wTime_base3 = 0;
                RespIT8297_ColorSet.Parameter.CtrlVal0 = 0;
                RespIT8297_ColorSet.Parameter.CtrlVal1 = 0;
                RespIT8297_ColorSet.Parameter.CtrlOem0 = 0;
                RespIT8297_ColorSet.Parameter.CtrlOem1 = 0;

                RespIT8297_ColorSet.CalStrip0 = 0;
                RespIT8297_ColorSet.CalStrip1 = 0;
                RespIT8297_ColorSet.RGBCali = 0;
                RespIT8297_ColorSet.Reserve3 = 0;

                Array.Clear(Buffer, 0, Buffer.Length);

                // The first two bytes are set before the read call, which uses the same buffer for
                // its output.
                Buffer[0] = 0xCC;
                Buffer[1] = 0x60;
                if (InvkGHidApi.ReadDataFromDevice(0x0414, 0xA100, 0, Buffer, 0x40) > 0)
                {
                    // Pinned so the address stays fixed while Marshal.PtrToStructure copies the
                    // bytes. The finally block frees the pin even if that copy throws.
                    GCHandle pinnedBuffer = GCHandle.Alloc(Buffer, GCHandleType.Pinned);
                    try
                    {
                        IntPtr handle = pinnedBuffer.AddrOfPinnedObject();

                        RespIT8297_ColorSet = (McuFwUpdate.IT8297.LEDBox_IT8297_Info)Marshal.PtrToStructure(handle, typeof(McuFwUpdate.IT8297.LEDBox_IT8297_Info));
                    }
                    finally
                    {
                        pinnedBuffer.Free();
                    }
                    // FW_Ver comes from bytes 4 to 7 of the report.
                    this.m_Ddongle_5702 = RespIT8297_ColorSet.FW_Ver;
                    ret = true;
                }

                #endregion
            }

            return ret;
        }
        #endregion
    }
}
