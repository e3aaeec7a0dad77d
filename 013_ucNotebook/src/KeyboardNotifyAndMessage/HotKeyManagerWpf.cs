using System;
using System.Windows;
using System.Windows.Input;

namespace KeyboardNotifyAndMessage
{
    /// <summary>
    /// Hot keys local to one window: every key pressed while the window has the focus is reported
    /// through LocalHotKeyPressed, with its KeyEventArgs.
    /// </summary>
    public class HotKeyManagerWpf
    {
        public event EventHandler LocalHotKeyPressed;

        public HotKeyManagerWpf(Window window)
        {
            window.PreviewKeyDown += (sender, e) => LocalHotKeyPressed?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Message codes sent as decimal text through FusionEventAggregator.
    /// </summary>
    public static class ConstantType
    {
        /// <summary>
        /// Sent by the macro page once its localised titles are in FusionService.macrocenterTitles;
        /// the macro action list reloads on it, which it reads as CmdChecker.changeMacroLanguage.
        /// </summary>
        public const int MacroCenterProgramInitContentEvent = (int)ucNotebook.Service.CmdChecker.changeMacroLanguage;
    }
}
