/*
 * Hosts a zone group view bound to a view model it creates itself. It listens to the shared static
 * message event and, on one message code, copies three titles from FusionService into its left,
 * center and right buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.Service;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for ZoneGroup.xaml
    /// </summary>
    public partial class ZoneGroup : UserControl
    {
        public ZoneGroupViewModel myZoneViewModel { get; set; }

        public ZoneGroup()
        {            
            InitializeComponent();
            // The view model is created before it becomes the DataContext, so bindings resolve
            // against a live object from the start.
            myZoneViewModel = new ZoneGroupViewModel();
            this.DataContext = myZoneViewModel;
            // Subscribing after InitializeComponent means btnLeft, btnCenter and btnRight already
            // exist when a message arrives.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }
        
        private void OnMessageReceived(string message, string data, string data2)
        {
            // Only message 18 refreshes the captions. Non-numeric text and null are ignored.
            int code;
            if (int.TryParse(message, out code) && code == 18)
            {
                // Titles at positions 17, 18 and 19 go to left, center and right in that order.
                btnLeft.FuncText = FusionService.rgbTitles[17];
                btnCenter.FuncText = FusionService.rgbTitles[18];
                btnRight.FuncText = FusionService.rgbTitles[19];
            }
        } 
    }
}
