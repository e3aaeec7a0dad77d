/*
 * Data holders built on WPF types. Color_Sceenes_class stores a color with a scene type, show
 * time, transition time, brightness and speed. Pattern_Comb_Item pairs a ComboBoxItem and two
 * background brushes with a list of those entries, and Area_class links a Pattern_Comb_Item to an
 * index and a Style. The copy constructor of Pattern_Comb_Item builds new brushes, a new list and
 * a new combo item, so the copy's containers can be changed separately from the source's.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using LedUsbDongle.UsbDongleITE8297;

namespace LedUsbDongle.LED_V4
{
    public class Color_Sceenes_class
    {
        public UInt32 Color = 0;
        public int Scenes_type = 0;
        public int Showtime = 0;
        public int Color_Idx = 0;
        public int Bri = 0;
        public int Speed = 0;
        public int TransitionsTime = 10;

        /// <summary>
        /// Both constructors set Bri and Speed to 5 and overwrite the TransitionsTime default of
        /// 10. This one leaves Color_Idx at 0.
        /// </summary>
        public Color_Sceenes_class(UInt32 mColor, int mScenes_type, int mShowtime, int mTransitionsTeime)
        {
            this.Color_Idx = 0;
            this.Color = mColor;
            this.Scenes_type = mScenes_type;
            this.Showtime = mShowtime;
            this.TransitionsTime = mTransitionsTeime;
            this.Bri = 5;
            this.Speed = 5;
        }

        public Color_Sceenes_class(UInt32 mColor, int color_idx, int mScenes_type, int mShowtime, int mTransitionsTeime)
        {
            this.Color_Idx = color_idx;
            this.Color = mColor;
            this.Scenes_type = mScenes_type;
            this.Showtime = mShowtime;
            this.TransitionsTime = mTransitionsTeime;
            this.Bri = 5;
            this.Speed = 5;
        }
    }

    public class Pattern_Comb_Item
    {
        public ComboBoxItem Sel_Item = null;
        public int Type = 0;

        public LinearGradientBrush Bg_Brush_Linear = null;
        public SolidColorBrush Bg_Brush_Solid = null;

        public List<Color_Sceenes_class> But_Args = null;

        public Pattern_Comb_Item()
        {
            this.Sel_Item = new ComboBoxItem();
            this.Bg_Brush_Linear = new LinearGradientBrush();
            this.Bg_Brush_Solid = new SolidColorBrush();

            this.But_Args = new List<Color_Sceenes_class>();
        }
        /// <summary>
        /// mOrg_item, its two brushes, its But_Args list and its Sel_Item must all be non-null, or
        /// this throws.
        /// </summary>
        public Pattern_Comb_Item(Pattern_Comb_Item mOrg_item)
        {
            this.Bg_Brush_Linear = new LinearGradientBrush();
            foreach (System.Windows.Media.GradientStop mGradientStop in mOrg_item.Bg_Brush_Linear.GradientStops)
            {
                this.Bg_Brush_Linear.GradientStops.Add(mGradientStop);
            }

            // A new brush with the same color, so changing one item's solid brush does not change
            // the other's.
            this.Bg_Brush_Solid = new System.Windows.Media.SolidColorBrush(mOrg_item.Bg_Brush_Solid.Color);

            this.But_Args = new List<Color_Sceenes_class>();
            // The list is new, but its entries are the same Color_Sceenes_class objects. Editing
            // an entry through either item therefore changes both, while adding or removing
            // entries does not.
            foreach (Color_Sceenes_class mColor_Sceenes_class in mOrg_item.But_Args)
            {
                this.But_Args.Add(mColor_Sceenes_class);
            }

            // The new ComboBoxItem receives only Content, Style and Background; every other
            // property keeps its default.
            this.Sel_Item = new ComboBoxItem();
            this.Sel_Item.Content = mOrg_item.Sel_Item.Content;
            this.Sel_Item.Style = mOrg_item.Sel_Item.Style;
            this.Sel_Item.Background = mOrg_item.Sel_Item.Background;

            this.Type = mOrg_item.Type;
        }
    }

    public class Area_class
    {
        public Pattern_Comb_Item Pattern_info;
        public int Area_index;
        public Style But_Style;

        /// <summary>
        /// Stores the references it is given without copying them.
        /// </summary>
        public Area_class(Pattern_Comb_Item mPattern_info, int mArea_index, Style mBut_Style)
        {
            this.Pattern_info = mPattern_info;
            this.Area_index = mArea_index;
            this.But_Style = mBut_Style;
        }
    }
}
