/*
 * Defines the lighting device list, I2C channel numbers, LED effect modes and the packed layout of
 * an IT8232 effect-control record, whose field order and size must match byte for byte when
 * marshalled.
 */
using System.Runtime.InteropServices;

namespace VelleVex
{
    #region 类型定义
    enum LedDevsUseIT8232 : byte				//共用此控制器的LED设备列表
    {
        Unknown_Device = 0,
        MDot2_SSD = 202,
        PCIe_SSD = 204,
    }

    /// <summary>
    /// I2C_Device 通道定义
    /// </summary>
    public enum GB_I2C_Channel
    {
        /// <summary>
        /// Minus one lies outside the real channels 0 to 3, so it can mark an unresolved channel.
        /// </summary>
        I2C_Unknown = -1,
        I2C_0 = 0,
        I2C_1 = 1,
        I2C_2 = 2,
        I2C_3 = 3,
    }

    /// <summary>
    /// IT8232 LED灯效模式
    /// </summary>
    public enum IT8232_LedMode : byte
    {
        Null = 0,
        /// <summary>
        /// Off shares value 0 with Null, so both names give the same byte.
        /// </summary>
        Off = Null,       //关闭 (sent as mode 0)
        Static = 1,       //常亮
        Pulse = 2,        //呼吸
        Flash = 3,        //闪烁
        ColorCycle = 4,   //七彩循环
        Meteor = 5,       //流星
        Wave = 6,         //波浪
        Ripple = 7,       //涟漪
        /// <summary>
        /// Extended modes jump to 100, leaving 8 to 99 unused; 255 is the largest byte value.
        /// </summary>
        DFlash = 100,           //双闪烁
        Pulse_ColorCycle = 101,	//呼吸七彩
        Meteor_Mono = 102,		//单色流星
        Ripple_Mono = 103,	    //单色涟漪
        KeepCurrentMode = 255,  //保持当前模式
    }

    #endregion

    #region 8232 据格式定义

    /// <summary>
    /// Aura SDK IT8232 定义的灯效控制数据格式
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct DataFormat_8232
    {
        /// <summary>
        /// With Pack = 1 there is no padding, so the record is exactly 36 bytes and reordering
        /// fields changes the layout.
        /// </summary>
        public uint Zone_Sel0;
        public uint Zone_Sel1;
        public byte Reserve0;
        public byte Mode_Sel;
        public byte MaxBrightness;
        public byte MinBrightness;
        public uint dwColor0;
        public uint dwColor1;
        public ushort wTime_base0;
        public ushort wTime_base1;
        public ushort wTime_base2;
        public ushort wTime_base3;
        public byte CtrlVal0;
        public byte CtrlVal1;
        public byte CtrlOem0;
        public byte CtrlOem1;
    }
    #endregion
}
