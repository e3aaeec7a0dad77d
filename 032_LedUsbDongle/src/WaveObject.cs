/*
 * Generates rainbow wave frames for 12 LEDs. Init_Data creates twelve HSLObjects with start hues
 * 30 degrees apart, from 0 to 330. They share one brightness level and a hue step taken from the
 * speed level. Each frame read advances every object by that step, so the pattern moves along the
 * strip. Init_Data must run before any read, or the empty list makes the indexer throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace LedUsbDongle
{
    public class WaveObject
    {
        /// <summary>
        /// One 36-byte buffer of 12 three-byte groups, shared and returned by both wave methods.
        /// Each call overwrites the array the previous call returned.
        /// </summary>
        byte[] ary = new byte[36];
        List<HSLObject> lstWavColor = new List<HSLObject>(12);
       
        public int iDirect
        {
            get;
            private set;
        }

        public int wStep
        {
            get;
            private set;
        }
       
        public void Init_Data(int Brightness_Lv, int sp_lv, int Direction, RGBCalibration _rgbCal)
        {
            iDirect = Direction;
            // Levels 0-1 give step 1, 2-3 give 3, and 4-5 give 5. Any other level leaves wStep as
            // it was, which is 0 on a new object.
            switch(sp_lv)
            {
                case 0:     //slowest
                case 1:
                    wStep = 1; 
                    break;
                case 2:     //medium slow
                case 3:
                    wStep = 3; 
                    break;
                case 4:     //faster
                case 5:
                    wStep = 5; 
                    break;
            }

            if(lstWavColor.Count > 0)
            {
                lstWavColor.Clear();
            }
            int idx = 0;
            int start_hue = 0;           
            while (idx < 12)
            {
                HSLObject hslObj = new HSLObject();
                // A negative Brightness_Lv becomes a large uint here, which Init_Obj clamps to
                // level 9.
                hslObj.Init_Obj(start_hue, (uint)Brightness_Lv, wStep, _rgbCal);
                lstWavColor.Add(hslObj);
                idx++;
                start_hue += 30;
            }
        }

        public byte[] GetWaveData()
        {
            for (int i = 0; i < 12; i++)
            {
                Array.Copy(lstWavColor[i].GetColorArray(), 0, ary, i * 3, 3);
            }

            // Any nonzero iDirect reverses all 36 bytes, which flips the LED order and also the
            // byte order inside each group. GetWaveData1 flips only the LED order and keeps each
            // group's byte order.
            if (iDirect != 0)
            {
                Array.Reverse(ary);
            }

            return ary;
        }
        public byte[] GetWaveData1()
        {
            int j;
            if (iDirect == 0)       //計算色碼
            {
                
                for (j = 0; j < 12; j++)
                {
                    Array.Copy(lstWavColor[j].GetColorArray(), 0, ary, j * 3, 3);
                }
            }
            else    //for backword
            {
                j = 11;
                for(int i = 0; i < 12; i++)
                {
                    Array.Copy(lstWavColor[j].GetColorArray(), 0, ary, i * 3, 3);
                    j--;
                }
            }

            return ary;
        }

        /// <summary>
        /// cArray must hold at least color_count entries, and color_count must not exceed 12.
        /// GetColor(false) applies no blue adjustment and no calibrated order. When iDirect is 1,
        /// the whole cArray is reversed, including entries past color_count.
        /// </summary>
        public void GetColorArray(int color_count, ref Color[] cArray)
        {            
            for (int i = 0; i < color_count; i++)
            {                
                cArray[i] = lstWavColor[i].GetColor(false);
            }

            if (iDirect == 1)
            {
                Array.Reverse(cArray);
            }
        }
    }

}
