/*
 * Drives a macro selection list and its toggle button. doApply rebuilds MacroGroup from
 * FusionMacroService._Macros and opens the list with no entry selected. A mouse-up on the list
 * then copies the chosen macro's name and id into FusionService and
 * FusionMacroService.newMacroIndex and broadcasts Macro_Apply. Broadcasts received through
 * FusionEventAggregator swap the button icon, show or hide the button and the list, and forward
 * enable or disable requests to the view given to the constructor. Visibility and icon state live
 * in private fields that are written directly and then announced with OnPropertyChange.
 */
using KeyboardDomainLogic;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using ucNotebook.Global;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Pair of integer coordinates filled in by the constructor.
    /// </summary>
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
    public class MacroListBoxViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// View given to the constructor; when it is null the waving messages are ignored.
        /// </summary>
        private ViewModel_To_Ui_Interface myFrontView;
        private int _myListIndex;
        /// <summary>
        /// Visibility of the macro list: doApply shows it, while a Macro_Starting broadcast and
        /// every mouse-up on the list hide it.
        /// </summary>
        private Visibility _advancedFormatMyList;
        /// <summary>
        /// Visibility tied to the macro list button; a Macro_Set broadcast with 1 and a successful
        /// pick show it, and Macro_Set with 0 hides it.
        /// </summary>
        private Visibility _advancedFormatBtnMacroListOn;
        /// <summary>
        /// BtnMacroList switches between these two preloaded icons on Macro_Set broadcasts;
        /// menuIconOn is also the starting image.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage menuIconOn;
        private System.Windows.Media.Imaging.BitmapImage menuIconOff;
        private BitmapImage _btnMacroList;

        public int MyListIndex
        {
            get
            {
                return _myListIndex;
            }
            set
            {
                if (_myListIndex != value)
                {
                    _myListIndex = value;
                    this.OnPropertyChange("MyListIndex");
                }
            }
        }
        public Visibility AdvancedFormatMyList
        {
            get
            {
                return _advancedFormatMyList;
            }
            set
            {
                if (_advancedFormatMyList != value)
                {

                    _advancedFormatMyList = value;
                    this.OnPropertyChange("AdvancedFormatMyList");
                }
            }
        }
        public Visibility AdvancedFormatBtnMacroListOn
        {
            get
            {
                return _advancedFormatBtnMacroListOn;
            }
            set
            {
                if (_advancedFormatBtnMacroListOn != value)
                {
                    _advancedFormatBtnMacroListOn = value;
                    this.OnPropertyChange("AdvancedFormatBtnMacroListOn");
                }
            }
        }
        public ObservableCollection<Student> MacroGroup
        {
            get
            {
                return _macroGroup;
            }
            set
            {
                _macroGroup = value;
                this.OnPropertyChange("MacroGroup");
            }
        }

        public BitmapImage BtnMacroList
        {
            get { return _btnMacroList; }
            set
            {
                if (_btnMacroList != value)
                {
                    _btnMacroList = value;
                    this.OnPropertyChange("BtnMacroList");
                }
            }
        }

        public RelayCommand ApplyCommand { get; private set; }
        public RelayCommand PreviewMouseLeftButtonUpCommand { get; private set; }

        private ObservableCollection<Student> _macroGroup = new ObservableCollection<Student>();
        public MacroListBoxViewModel(ViewModel_To_Ui_Interface myView)
        {
            ApplyCommand = new RelayCommand(doApply);
            PreviewMouseLeftButtonUpCommand = new RelayCommand(doPreviewMouseLeftButtonUpCommand);
            _advancedFormatMyList = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatMyList");
            menuIconOn = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"..\Assets\MacroCenter\SelectMacro_Default.png", UriKind.Relative));
            menuIconOff = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"..\Assets\MacroCenter\click\Select Macro_Click.png", UriKind.Relative));
            _btnMacroList = menuIconOn;
            this.OnPropertyChange("BtnMacroList");
            _advancedFormatBtnMacroListOn = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatBtnMacroListOn");
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            myFrontView = myView;
        }
        private void OnMessageReceived(string message, string message2, string message3)
        {
            if (Convert.ToInt32(message) == (int)DialogType.Macro_Set)
            {
                // Convert.ToInt32 turns a null message2 into 0, so a Macro_Set without a second
                // value takes the case 0 branch; any value other than 0 or 1 changes nothing, but
                // both notifications below still fire.
                switch (Convert.ToInt32(message2))
                {
                    case 0:
                        _btnMacroList = menuIconOff;
                        _advancedFormatBtnMacroListOn = Visibility.Collapsed;
                        break;
                    case 1:
                        _btnMacroList = menuIconOn;
                        _advancedFormatBtnMacroListOn = Visibility.Visible;
                        break;
                }
                this.OnPropertyChange("BtnMacroList");
                this.OnPropertyChange("AdvancedFormatBtnMacroListOn");
            }
            if (Convert.ToInt32(message) == (int)DialogType.Macro_Starting)
            {
                _advancedFormatMyList = Visibility.Collapsed;
                this.OnPropertyChange("AdvancedFormatMyList");
            }
            // Macro_DisableWaving is sent to the view as the "setButtonEnable" request, and
            // Macro_EnableWaving as "setButtonDisable".
            if(Convert.ToInt32(message) == (int)DialogType.Macro_DisableWaving)
            {
                if (myFrontView != null)
                {
                    myFrontView.SynchData("setButtonEnable");
                }
            }
            else if(Convert.ToInt32(message) == (int)DialogType.Macro_EnableWaving)
            {
                if (myFrontView != null)
                {
                    myFrontView.SynchData("setButtonDisable");
                }
            }
        }
        private void doApply()
        {
            // Without the macro file the list still opens, showing whatever MacroGroup held
            // before, with the selection cleared.
            if (!File.Exists("MacroDB.xml"))
            {
                _advancedFormatMyList = Visibility.Visible;
                _myListIndex = -1;
                this.OnPropertyChange("AdvancedFormatMyList");
                this.OnPropertyChange("MyListIndex");
                return;
            }
            // Rebuilds the rows from the entries FusionMacroService._Macros holds after
            // ParserTool.PopulateMacros, mapping Title to Name and Id to Age.
            _macroGroup.Clear();
            ParserTool.ClearMacros();
            ParserTool.PopulateMacros();
            foreach (HotkeyMacroDateTime macro in FusionMacroService._Macros)
            {
                _macroGroup.Add(new Student { Name = macro.Title, Age = macro.Id });
            }
            _advancedFormatMyList = Visibility.Visible;
            // With -1 no row is selected, so the mouse-up handler does nothing until the user
            // picks a row.
            _myListIndex = -1;
            this.OnPropertyChange("AdvancedFormatMyList");
            this.OnPropertyChange("MyListIndex");
            this.OnPropertyChange("MacroGroup");
        }
        private void doPreviewMouseLeftButtonUpCommand()
        {
            int i = 0;
            // Finds the entry at the selected position by counting; for example index 1 picks the
            // second entry, and an index past the end matches nothing.
            if (_myListIndex != -1)
            {
                foreach (Student _macro in _macroGroup)
                {
                    if (i == _myListIndex)
                    {
                        FusionService.myMacroName = _macro.Name;
                        FusionService.myMacroId = _macro.Age;
                        // The macro id travels as a string in Age and is parsed here; a
                        // non-numeric id makes Convert.ToInt32 throw a FormatException before the
                        // broadcast.
                        FusionMacroService.newMacroIndex = Convert.ToInt32(FusionService.myMacroId);
                        FusionEventAggregator.BroadCast(((int)DialogType.Macro_Apply).ToString(),null, null);
                        _advancedFormatMyList = Visibility.Collapsed;
                        this.OnPropertyChange("AdvancedFormatMyList");
                        _advancedFormatBtnMacroListOn = Visibility.Visible;
                        this.OnPropertyChange("AdvancedFormatBtnMacroListOn");
                        break;
                    }
                    i++;
                }
            }
            // Runs whether or not an entry was picked, so any mouse-up closes the list.
            _advancedFormatMyList = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatMyList");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #region MacroList
    /// <summary>
    /// Holder used for list rows; in these view models Name carries a macro title and Age carries
    /// its id as a string.
    /// </summary>
    public sealed class Student
    {
        public string Name { get; set; }
        public string Age { get; set; }
    }
    #endregion
}
