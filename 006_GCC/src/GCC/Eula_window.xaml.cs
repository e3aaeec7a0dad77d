/*
 * Shows the end-user licence text in a dialog and stores the user's answer as a First_Run value in
 * the 64-bit HKLM registry view. On load it reads a language-specific text file from the EULA
 * folder beside the executable. If that is missing it uses the en-US file, and if reading fails it
 * shows a fixed title. Check_First_Run reads the same value back, so a decline (0) counts as a
 * first run again and an accept (1) does not.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using static GCC_Main_COMM_Fun.Log_Fun;
using static GCC_Main_COMM_Fun.Tool_Fun;

namespace GCC
{
    /// <summary>
    /// Interaction logic for Eula_window.xaml
    /// </summary>
    public partial class Eula_window : Window
    {
        

        public Eula_window()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load_EULA();
        }

        private void Load_EULA() 
        {
            try
            {
                String Lang_Disp = GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang();
                // The language code from Get_System_Lang is appended to the file name. A missing
                // file switches to the en-US one.
                String File_Path = AppDomain.CurrentDomain.BaseDirectory + @"EULA\NorranoEULA-" + Lang_Disp + @".txt";
                if (!System.IO.File.Exists(File_Path)) {
                    File_Path = AppDomain.CurrentDomain.BaseDirectory + @"EULA\NorranoEULA-en-US.txt";
                }
                EULA_Txt.Text = System.IO.File.ReadAllText(File_Path);
            }
            catch (Exception)
            {
                EULA_Txt.Text = "NORRANO EULA";
            }
        }
        /// <summary>
        /// Closes this window when the WebView2 content asks to close.
        /// </summary>
        private void CoreWebView2_WindowCloseRequested(object sender, object e)
        {
            Close();
        }
        private void Wview_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            var Err = e.WebErrorStatus.ToString();
        }
        /// <summary>
        /// Uid 1 declines, setting DialogResult false and storing First_Run 0. Any other numeric
        /// Uid accepts, setting true and storing 1. A non-numeric Uid just closes the window
        /// without setting DialogResult.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int Button_ID = 0;
            try
            {
                Button Sel_But = (Button)sender;
                if (int.TryParse(Sel_But.Uid, out Button_ID))
                {
                    if (Button_ID == 1)
                    {
                        DialogResult = false;
                        Set_EULA(0);
                    }
                    else
                    {
                        DialogResult = true;
                        Set_EULA(1);
                    }
                }
            }
            catch (Exception Ex)
            {
                DialogResult = true;
                Save_to_Log("EULA WINDOW", Ex.Message);
            }
            Close();
        }
        private void Set_EULA(int Value) 
        {
            try
            {
                // Both methods use the 64-bit view, so they read and write the same key. Writing
                // under HKLM needs write access to that hive, and any failure is swallowed with
                // nothing stored.
                RegistryKey Base_key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key = Base_key.CreateSubKey(@"SOFTWARE\NORRANO\Control Center");
                if (key != null)
                {
                    key.SetValue("First_Run", Value);
                }
                key.Close();
                Base_key.Close();
            }
            catch (Exception) 
            { 
            
            }
        }
        public bool Check_First_Run() 
        {
            bool ret = false;
            try
            {
                RegistryKey Base_key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

                RegistryKey Gcc_Key = Base_key.OpenSubKey(@"SOFTWARE\NORRANO\Control Center");
                if (Gcc_Key != null)
                {
                    // An absent value reads as 0, which counts as a first run. A missing key ends
                    // in the catch, which returns false.
                    int First_run = (int)Gcc_Key.GetValue("First_Run", 0);
                    if (First_run == 0)
                    {
                        ret = true;
                    }
                }
                Gcc_Key.Close();
                Base_key.Close();
            }
            catch (Exception) 
            {
                ret = false;
            }
            return ret;
        }
    }
}
