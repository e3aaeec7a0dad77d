/*
 * Part of the motherboard LED control that declares a drag threshold, a Configuration dependency
 * property holding a list of profile entries, and a delegate type taking a pattern number.
 */
namespace BraleLio
{
    using System.Windows;
    using System.Windows.Controls;
    using GBT_Comm_Fun;
    using MB.TORDARA;
    using System.Collections.Generic;
    using static GBT_Comm_Fun.Enum_RGB_Util;
    using Pattern_Args_Usercontrol;
    using System.Windows.Threading;
    /// <summary>
    /// Motherboard's LED content display user control.
    /// </summary>
    public partial class ucRGB_Motherboard : System.Windows.Controls.UserControl, IGBT_Usercontrol_Interface
    {
        #region variables define
        private static readonly double DragThreshold = 10;
        #endregion
        
        #region Dependency Properties
        /// <summary>
        /// The default value is a single List instance that every control shares until it sets its
        /// own; changes go to OnConfigurationPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty
            = DependencyProperty.Register(nameof(Configuration), typeof(List<ProfileFormat>), typeof(ucRGB_Motherboard), new PropertyMetadata(new List<ProfileFormat>(), OnConfigurationPropertyChanged));

        private delegate void deleg_PatterntChange(int iPatt);
        #endregion
    }
}
