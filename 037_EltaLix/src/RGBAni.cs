/*
 * Converts between packed 0xAARRGGBB integers and WPF or System.Drawing colors, and drives looping
 * color animations on a worker thread. Ani_Pattern_Class holds the mode, the timing values and the
 * HSL colors. Each Ani_Fun call advances one step of breathing, hue cycling or flashing, blocks
 * for that step's delay, and leaves the color to show in Return_HSL. Ani_Class runs a background
 * thread that calls Ani_Fun repeatedly and passes Return_HSL to Color_Change handlers. From_Color
 * must be set before Start_Ani, and To_Color as well for breathing and flashing, because the step
 * methods read From_HSL and To_HSL.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using UIEffect.WPF_Color_wheel;
using RgbCommon;

namespace EltaLix
{

    public class RGBAni
    {

        /// <summary>
        /// Opaque hue stops: red, yellow, green, cyan, blue, magenta, then red again. For example,
        /// 0xFF000000 + (255 &lt;&lt; 16) + (255 &lt;&lt; 8) is 0xFFFFFF00, which is yellow.
        /// </summary>
        public static uint[] mColors = {
                                             0xFF000000 + (255 << 16),
                                             0xFF000000 + (255 << 16)+(255 << 8),
                                             0xFF000000 + (255 << 8),
                                             0xFF000000 + (255 << 8)+255,
                                             0xFF000000 + (255),
                                             0xFF000000 + (255 << 16)+255,
                                             0xFF000000 + (255 << 16)
                                         };

        /// <summary>
        /// On a little-endian machine GetBytes yields blue, green, red and alpha in that order.
        /// Alpha is ignored and forced to 255, so 0x00FF0000 still gives opaque red.
        /// </summary>
        public static System.Windows.Media.Color Int_To_MColor(uint Argb)
        {
            byte[] intBytes = BitConverter.GetBytes(Argb);
            return System.Windows.Media.Color.FromArgb(255, intBytes[2], intBytes[1], intBytes[0]);
        }
        /// <summary>
        /// Keeps the alpha byte, so 0x00FF0000 gives fully transparent red. Color_To_ARGBInt packs
        /// the channels back in the same layout.
        /// </summary>
        public static System.Drawing.Color Int_To_DColor(uint Argb)
        {
            byte[] intBytes = BitConverter.GetBytes(Argb);
            return System.Drawing.Color.FromArgb((int)intBytes[3], (int)intBytes[2], (int)intBytes[1], (int)intBytes[0]);
        }
        public static UInt32 Color_To_ARGBInt(System.Drawing.Color color)
        {
            return ((UInt32)color.A << 24) + ((UInt32)color.R << 16) + ((UInt32)color.G << 8) + (UInt32)color.B;
        }
        /// <summary>
        /// Drops alpha, so the result never exceeds 0x00FFFFFF.
        /// </summary>
        public static UInt32 Color_To_RGBInt(System.Drawing.Color color)
        {
            return ((UInt32)color.R << 16) + ((UInt32)color.G << 8) + (UInt32)color.B;
        }
        /// <summary>
        /// A state machine for one animation. Breath_Flag, Flash_Flag and Flash_Step_Count carry
        /// the phase across Ani_Fun calls, so each call continues where the previous one stopped.
        /// </summary>
        public class Ani_Pattern_Class
        {
            public const int Pattern_Sync_Color = 8888;
            private Timer Ani_Timer;
            private AutoResetEvent autoEvent = new AutoResetEvent(false);
            private bool Breath_Flag = true;
            private bool Flash_Flag = true;
            public int  Mode;
            public int wtBase0 = 1600;
            public int wtBase1 = 1600;
            public int wtBase2;
            public int Steps = 20;
            public int Color_index = 0;
            public bool bFromResume;
            private int Flash_Step_Count;
            private HSLColor From_HSL;
            private HSLColor To_HSL;
            public HSLColor Return_HSL;
            public TimeSpan Start_Timespan;
            public Ani_Pattern_Class()
            {
                // A due time and period of -1 leave the timer dormant. If it ever fires, its
                // callback sets autoEvent.
                Ani_Timer = new Timer(TimerCallBack, autoEvent, -1, -1);
            }        
            private void TimerCallBack(object Status)
            {

                AutoResetEvent autoEvent = (AutoResetEvent)Status;
                autoEvent.Set();
            }
            public uint From_Color
            {
                set
                {
                    // From_HSL and Return_HSL come from separate constructor calls, and the step
                    // methods later restore the start color from From_HSL.
                    From_HSL = new HSLColor(Int_To_DColor(value));
                    Return_HSL = new HSLColor(Int_To_DColor(value));
                }            
            }
            public uint To_Color
            {
                set
                {
                    To_HSL = new HSLColor(Int_To_DColor(value));
                }
            }
            /// <summary>
            /// Returns true for the animated modes so the caller keeps looping, and false for the
            /// still modes and any unlisted Mode value. Double-color flash shares the single-color
            /// flash steps.
            /// </summary>
            public bool Ani_Fun()
            {
                
                switch((PatternType)Mode)
                {
                    case PatternType.Pattern_ColorBreath:
                        AniBreathFun();
                        return true;                       
                    case PatternType.Pattern_ColorCycle:
                        AniColorCycleFun();
                        return true;                       
                    case PatternType.Pattern_ColorFlash:
                    case PatternType.Pattern_DoubleColorFlash:
                        AniFlashFun();
                        return true;
                    case PatternType.Pattern_ColorOn:
                    case PatternType.Pattern_Sync_Color:
                        AniStillFun();
                        return false;
                        
                }
                return false;
            }
            private void AniStillFun()
            {
                Return_HSL = From_HSL;
            }

            private void Sync_Fun()
            {
                SpinWait.SpinUntil(() => false, wtBase0);
            }
            
            /// <summary>
            /// Uses integer division per half cycle. With wtBase0 1600 and Steps 20, 1600 / 2 / 20
            /// gives 40 ms per dimming step, so a full fade takes about 800 ms.
            /// </summary>
            private int GetBreathStep_Time(bool Breath)
            {
                int wt=0;
                if (Breath)
                    wt = wtBase0 / 2 / Steps;
                else
                    wt = wtBase1 / 2 / Steps;

                return wt;
            }
            /// <summary>
            /// The lightness change per step: From 0.5 and To 0 with 20 steps give 0.025.
            /// </summary>
            private double GetBreathStep_value()
            {
                return  Math.Abs(From_HSL.Lightness-To_HSL.Lightness) / Steps; 
            }
            private double GetBreathSaturation_Value()
            {
                return Math.Abs(From_HSL.Saturation - To_HSL.Saturation) / Steps;
            }
            /// <summary>
            /// Breath_Flag true is the dimming phase and false the brightening phase. Each call
            /// moves Return_HSL one step, then blocks for the step delay, or for a hold of wtBase0
            /// / 5 or wtBase1 / 5 at a turning point.
            /// </summary>
            private void AniBreathFun()
            {
                double Lightness_Val=0;           
                int last_time = 0;
                {
                    if (Breath_Flag)
                    {
                        if (Return_HSL.Lightness > To_HSL.Lightness)
                        {
                            Lightness_Val = GetBreathStep_value();
                            // When one step would go below zero, lightness is clamped to 0 rather
                            // than made negative.
                            if (Return_HSL.Lightness > Lightness_Val)
                                Return_HSL.Lightness -= Lightness_Val;
                            else             
                                Return_HSL.Lightness = 0;                           

                            last_time = GetBreathStep_Time(Breath_Flag);
                        }
                        else
                        {
                            // The To lightness has been reached, so brightening starts after a
                            // hold, for example 1600 / 5 = 320 ms.
                            Breath_Flag = false;
                            last_time = wtBase0 / 5;
                        }
                    }
                    else
                    {
                        if (Return_HSL.Lightness < From_HSL.Lightness && (From_HSL.Lightness == 1 || Return_HSL.Lightness < 0.5))
                        {
                            Return_HSL.Lightness += GetBreathStep_value();
                            if (From_HSL.Lightness != 1)//满值可以支持到1
                            {
                                //亮度超过一半，调色最闪的现象出来了，前一半闪的厉害，后一半平静。请调节一下过渡区间范围，缩小一半。总时间不变。
                                if (Return_HSL.Lightness > 0.5)
                                    Return_HSL.Lightness = 0.5;
                            }

                            last_time = GetBreathStep_Time(Breath_Flag);
                        }
                        else
                        {
                            // Trace with From lightness 0.8: brightening stops at the 0.5 cap,
                            // then this branch restores From_HSL. The color jumps to 0.8 for the
                            // hold before dimming starts again.
                            Return_HSL = From_HSL;
                            Breath_Flag = true;
                            last_time = wtBase1 / 5;
                        }
                    }
                }
                // SpinUntil with a condition that is never true just waits out the timeout, which
                // blocks the animation thread.
                SpinWait.SpinUntil(() => false, last_time);
            }
            private void AniColorCycleFun()
            {
                // 30 / Steps is integer division. Steps 20 gives 1, so the wait is wtBase0; Steps
                // 10 gives 3 and a wait of wtBase0 / 3. Steps above 30 gives 0 and throws
                // DivideByZeroException.
                int last_time = wtBase0/(30/Steps);
                SpinWait.SpinUntil(() => false, last_time);
                // Hue advances by Steps degrees per call, and the reset happens only when it lands
                // exactly on 360, for example after 18 calls from hue 0 in steps of 20.
                Return_HSL.Hue += Steps;
                if (Return_HSL.Hue == 360)
                {
                    // Running the From_Color setter again rebuilds From_HSL from its own color
                    // before Return_HSL goes back to the start.
                    From_Color = Color_To_ARGBInt(From_HSL.Color);
                    Return_HSL = From_HSL;
                }
            }

            private int Get_Flah_Off_Timer()
            {
                return (int)(wtBase1 * Steps);
            }

            /// <summary>
            /// Each call is one half of a flash: either the From color is shown, or lightness drops
            /// to To's. Steps flashes make one round, followed by a pause. With FlashTiming row 0
            /// {200, 300, 800}, the color shows for 200 ms and flashes start 300 ms apart. The
            /// round's last off time is 800 - 300 = 500 ms instead of 100.
            /// </summary>
            private void AniFlashFun()
            {
                if(Flash_Step_Count< Steps)
                {
                    if (Flash_Flag)
                    {
                        // The first flash of a round skips the off wait, because the pause at the
                        // end of the previous round already covered it.
                        if(Flash_Step_Count!=0)
                            SpinWait.SpinUntil(() => false, wtBase1- wtBase0);
                        Return_HSL = From_HSL;                     
                        Flash_Flag = false;
                    }
                    else
                    {
                        SpinWait.SpinUntil(() => false, wtBase0);
                        Return_HSL.Lightness = To_HSL.Lightness;
                        Flash_Flag = true;
                        Flash_Step_Count++;                                          
                    }
                }
                else
                {
                    // Return_HSL is left dim here, so the caller reports the off color once more
                    // before the next round starts.
                    SpinWait.SpinUntil(() => false, wtBase2 - wtBase1); 
                    Flash_Step_Count = 0;
                    return;
                }
            }
        }
        /// <summary>
        /// Runs one Ani_Pattern_Class on its own background thread. Start_Ani replaces any running
        /// animation and Stop_Ani ends it.
        /// </summary>
        public class Ani_Class
        {
            private Ani_Pattern_Class Pattern_obj;
            public bool Ani_flag = false;
            public delegate void Color_Change_delegate(object Color_value);          
            public event Color_Change_delegate Color_Change;

            public delegate void TimeEvent_delegate();
            public event TimeEvent_delegate TimeEvent_Fun;
            private Thread Ani_Thread;
            public Ani_Class()
            {
            }
            
            public void Start_Ani(Ani_Pattern_Class mArgs)
            {
                Pattern_obj = mArgs;
                if(Ani_Thread!=null)
                    if (Ani_Thread.IsAlive)
                    {
                        // The old worker is aborted and gets 50 ms to end before a new one starts
                        // raising Color_Change.
                        Ani_Thread.Abort();
                        Ani_Thread = null;
                        SpinWait.SpinUntil(() => false, 50);
                    }
                Ani_flag = true;
                Ani_Thread = new Thread(Ani_Fun);              
                // A background thread does not keep the process alive once the foreground threads
                // exit.
                Ani_Thread.IsBackground = true;
                Ani_Thread.Start();
            }
            public void Stop_Ani()
            {
                // Clearing Ani_flag first lets the loop exit at its next check, even if the thread
                // is not aborted.
                Ani_flag = false;
                if (Ani_Thread != null)
                    if(Ani_Thread.IsAlive)
                    {
                        Ani_Thread.Abort();
                        Ani_Thread = null;
                    }
            }
            /// <summary>
            /// Animated modes loop and raise Color_Change after each step, until Ani_flag is
            /// cleared or no handler is attached. Still modes raise it ExcuteTimer times and then
            /// end the thread: once normally, or four times 3 s apart (about 9 s) when bFromResume
            /// is set. An exception from a step or handler ends the thread silently.
            /// </summary>
            private void Ani_Fun()
            {  
                int ExcuteTimer = 1;
                if (Pattern_obj.bFromResume)
                {
                    ExcuteTimer = 4;
                }
                try
                {
                    // Start_Timespan is public and is set here from the current local time before
                    // the first step.
                    Pattern_obj.Start_Timespan = TimeSpan.FromTicks(DateTime.Now.Ticks);
                    while (Ani_flag)
                    {
                        if (Pattern_obj.Ani_Fun())
                        {
                            if (Color_Change != null)
                            {
                                Color_Change(Pattern_obj.Return_HSL);
                            }
                            else
                            {
                                break;
                            }

                        }
                        else
                        {
                            if (Color_Change != null)
                            {
                                while (ExcuteTimer > 0)
                                {
                                    ExcuteTimer--;
                                    Color_Change(Pattern_obj.Return_HSL);
                                    if (ExcuteTimer == 0)
                                        break;
                                    SpinWait.SpinUntil(() => false, 3000);

                                }


                            }
                            else
                            {
                                break;
                            }
                                
                            break;
                        }
                    }                    
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
