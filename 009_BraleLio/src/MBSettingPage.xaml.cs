/*
 * Shows one on/off setting as a toggle button: the cval attribute of html/mb_led_susp_sta in a
 * config XML file. The constructor keeps the file path and a copy of a map whose on and off keys
 * hold the cval value for each state. When the page loads, the toggle is enabled and checked to
 * match the file. Each click writes the matching value straight back to the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;

namespace BraleLio
{
    /// <summary>
    /// MBSettingPage.xaml 的互動邏輯
    /// </summary>
    public partial class MBSettingPage : Page
    {
        /// <summary>
        /// A copy of the caller's map, so later changes to that dictionary do not reach the page;
        /// only the keys on and off are read.
        /// </summary>
        private Dictionary<string, string> dicOptItem;

        private string m_sCultrue = "";
        private string m_CfgXml = "";

        public MBSettingPage(string sCultrue, string cfg_xml, Dictionary<string, string> dic)
        {
            InitializeComponent();

            m_sCultrue = sCultrue;
            m_CfgXml = cfg_xml;

            dicOptItem = new Dictionary<string, string>(dic);

            ApplyMultiLanguageResource();
        }

        /// <summary>
        /// Any exception while reading the file, such as a missing node, is logged here and leaves
        /// the toggle as XAML set it.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitToggleBtnState();
            }
            catch (Exception ex)
            {
                LogFile.wrLog("InitToggleBtnState(), " + ex.Message, false);
            }
        }

        private void ApplyMultiLanguageResource()
        {
            if (m_sCultrue == "en-US") return; // return - means "use default.xaml" already apply

            try
            {
                var currentResouce = Application.LoadComponent(new Uri("/BraleLio;component/Languages/StringResource." + m_sCultrue + ".xaml", UriKind.Relative)) as ResourceDictionary;
                var toDelete = Resources.MergedDictionaries.Where(item => item.Source.OriginalString.Equals("Languages/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (toDelete != null) Resources.MergedDictionaries.Remove(toDelete);// if use [default.xaml] by en-US
                Resources.MergedDictionaries.Add(currentResouce);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex462]: ApplyMultiLanguageResource(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// The toggle stays disabled, as set in XAML, if the file is missing or cval is "99". The
        /// file must contain html/mb_led_susp_sta with a cval attribute; if that is absent, the
        /// error is logged by Page_Loaded and the toggle stays disabled.
        /// </summary>
        private void InitToggleBtnState()
        {
            XmlReaderSettings xml_settings = new XmlReaderSettings();

            if (!System.IO.File.Exists(m_CfgXml))
                return;

            xml_settings.IgnoreComments = true;

            using (XmlReader reader = XmlReader.Create(m_CfgXml, xml_settings))
            {
                string sVal = "";
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);

                string cval = doc.SelectSingleNode("html/mb_led_susp_sta").Attributes["cval"].Value;

                // The toggle is checked only if cval equals the on value; with no on key it is
                // enabled but its checked state stays as XAML set it.
                if (cval != "99")
                {
                    toglBtn_LedSuspSta.IsEnabled = true;

                    if (dicOptItem.TryGetValue("on", out sVal))
                    {
                        if (cval == sVal)
                        {
                            toglBtn_LedSuspSta.IsChecked = true;
                        }
                        else
                        {
                            toglBtn_LedSuspSta.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the whole file, sets one attribute on the node found by the XPath in sNode, and
        /// saves over the same path. A missing file is skipped without logging. A missing node or
        /// attribute throws before the save and is logged.
        /// </summary>
        private void SetXmlAttrVal(string sNode, string AttrName, string sVal)
        {
            XmlDocument doc = new XmlDocument();

            if (!System.IO.File.Exists(m_CfgXml))
                return;

            try
            {
                doc.Load(m_CfgXml);
                doc.SelectSingleNode(sNode).Attributes[AttrName].Value = sVal;
                doc.Save(m_CfgXml);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex579]: SetXmlAttrVal(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// Runs after the click has already flipped IsChecked, so the new state picks the on or off
        /// value; if the map lacks that key, nothing is written and the file keeps its old value.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            string sVal = "";

            ToggleButton toggleBtn = sender as ToggleButton;
            if (toggleBtn == null)
                return;

            if (toggleBtn.IsChecked == true)
            {
                if (dicOptItem.TryGetValue("on", out sVal))
                {
                    SetXmlAttrVal("html/mb_led_susp_sta", "cval", sVal);
                }
            }
            else
            {
                if (dicOptItem.TryGetValue("off", out sVal))
                {
                    SetXmlAttrVal("html/mb_led_susp_sta", "cval", sVal);
                }
            }
        }
    }
}
