/*
 * Drives device color from two sources: a color-cycle animation and single color values.
 * Start_ColorCyclePattern starts an animation whose Color_Change events reach
 * Ani_Obj_Color_Change, which turns each HSL color into a 24-bit integer for Set_To_Device.
 * Set_To_Device splits the value into R, G and B in a Pipe_Message_Class, sends it on a background
 * thread through RPC_Fun_Class.Send_Pipe_Thread, and waits for that thread to end.
 */
using System;
using System.Drawing;

namespace TalnoRel
{
    public class DL_Pattern
    {
        private EltaLix.RGBAni.Ani_Class Ani_Obj = new EltaLix.RGBAni.Ani_Class();
        /// <summary>
        /// True after a start and false after a stop, and already true before any call, so a caller
        /// that stops whenever it is true may stop an animation that never ran.
        /// </summary>
        public bool Is_Sync = true;
        public DL_Pattern()
        {
            this.Ani_Obj.Color_Change += new EltaLix.RGBAni.Ani_Class.Color_Change_delegate(Ani_Obj_Color_Change);
        }

        private void Ani_Obj_Color_Change(object Color_value)
        {
            UIEffect.WPF_Color_wheel.HSLColor color_H = (UIEffect.WPF_Color_wheel.HSLColor)Color_value;
            // The & 0xffffff keeps only the low 24 bits, so the value is at most 16777215 and
            // always passes the int parse in Set_To_Device.
            Set_To_Device(UIEffect.UI_Gdi.Color_To_Int(Color.FromArgb(color_H.Color.A, color_H.Color.R, color_H.Color.G, color_H.Color.B)) & 0xffffff);
        }

        /// <summary>
        /// Color Cycling Pattern
        /// </summary>
        /// <param name="bResume"></param>
        public void Start_ColorCyclePattern(bool bResume = false)
        {
            try
            {
                Ani_Obj.Stop_Ani();
                Is_Sync = true;
                //start ani
                EltaLix.RGBAni.Ani_Pattern_Class Ani_Pattern = new EltaLix.RGBAni.Ani_Pattern_Class();
                Ani_Pattern.bFromResume = bResume;
                Ani_Pattern.Mode = 9; //color cycle ani pattern mode
                Ani_Pattern.From_Color = EltaLix.RGBAni.mColors[0];
                Ani_Pattern.wtBase0 = EltaLix.Ani_Time_Table_Class.CycleTiming[4];
                Ani_Pattern.Steps = 3; //total 4 steps
                //start Ani
                Ani_Obj.Start_Ani(Ani_Pattern);
            }
            catch (Exception ec)
            {
            }
        }

        public void Stop_ColorCyclePattern()
        {
            try
            {
                Ani_Obj.Stop_Ani();
                Is_Sync = false;
            }
            catch (Exception ec)
            {
            }
        }

        public static void Set_To_Device(uint uiColor)
        {
            try
            {
                Pipe_Message_Class Pipe_Message = new Pipe_Message_Class();
                int iRGB_value;
                // The uint goes through its decimal text, so only values up to int.MaxValue are
                // sent: 0xFFFFFF (16777215) parses, while 0x80000000 (2147483648) fails and
                // nothing is sent.
                if(int.TryParse(uiColor.ToString(),out iRGB_value))
                {
                    Pipe_Message.Message_Type = 0;
                    var color = Color_Setting_Usercontrol.Color_Fun.Int_To_Color((uint)iRGB_value);
                    Pipe_Message.Color_Value_R = color.R;
                    Pipe_Message.Color_Value_G = color.G;
                    Pipe_Message.Color_Value_B = color.B;
                    System.Threading.Thread rPC_Thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RPC_Fun_Class.Send_Pipe_Thread));
                    rPC_Thread.IsBackground = true;
                    rPC_Thread.Start(Pipe_Message);
                    // Polls every 100 ms until the sender ends, so the caller is blocked for the
                    // whole pipe exchange, including a connect wait of up to 60 seconds.
                    while (rPC_Thread.IsAlive)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            catch (Exception ec)
            {

            }
            
        }
    }
}
