/*
 * A window for editing heatmap settings: a colour gradient range and a value range. The title and
 * end labels of the value range are chosen by the polarization method. The constructor stores the
 * starting values in properties and copies them into the two range controls, and any
 * PropertyChanged from either control enables the reset button. Reset copies the stored values
 * back into the controls and disables the button. Window_Closing copies the controls' current
 * values into LowerColor, UpperColor, LowerROI and UpperROI, where callers can read the chosen
 * settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for HeatmapControl.xaml
    /// </summary>
#pragma warning disable 1591
    public partial class HeatmapControl : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// These hold the starting values until Window_Closing overwrites them with the controls'
        /// values, and reset restores the controls from them.
        /// </summary>
        private UInt32 _lowerColor, _upperColor, _lowerROI, _upperROI;
        private String _titleROI;
        private PolarizationMethod _polarizationMethod;

        public event PropertyChangedEventHandler PropertyChanged;

        internal HeatmapControl(UInt32 lowerColor, UInt32 upperColor, UInt32 lowerROI, UInt32 upperROI, PolarizationMethod polarizationMethod)
        {
            InitializeComponent();            
            // Binding to this window lets XAML bindings such as TitleROI resolve against these
            // properties.
            DataContext = this;

            LowerColor = lowerColor;
            UpperColor = upperColor;
            LowerROI = lowerROI;
            UpperROI = upperROI;
            // The PolarMethod setter writes HeatmapRange labels, so it must run after
            // InitializeComponent has created the controls.
            PolarMethod = polarizationMethod;

            //initialize controls
            HeatmapGradient.LowerValue = lowerColor;
            HeatmapGradient.UpperValue = upperColor;
            // The handler is subscribed only after the initial values are set, so those
            // assignments do not enable the reset button.
            HeatmapGradient.PropertyChanged +=
                new PropertyChangedEventHandler(GradientRangeChanges);

            HeatmapRange.LowerValue = lowerROI;
            HeatmapRange.UpperValue = upperROI;
            HeatmapRange.PropertyChanged +=
                new PropertyChangedEventHandler(GradientRangeChanges);

            //btn_reset is disabled initially
            btn_reset.IsEnabled = false;
        }

        private void GradientRangeChanges(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on either control enables reset, not only a change of its
            // bounds. Only the reset handler disables it again.
            btn_reset.IsEnabled = true;
        }

        internal UInt32 LowerColor
        {
            set { 
                _lowerColor = value;
                NotifyPropertyChanged("LowerColor");
            }
            get { return _lowerColor; }
        }

        internal UInt32 UpperColor
        {
            set { 
                _upperColor = value;
                NotifyPropertyChanged("UpperColor");
            }
            get { return _upperColor; }
        }

        internal UInt32 LowerROI
        {
            set {
                _lowerROI = value;
                NotifyPropertyChanged("LowerROI");
            }
            get { return _lowerROI; }
        }

        internal UInt32 UpperROI
        {
            set {
                _upperROI = value;
                NotifyPropertyChanged("UpperROI");
            }
            get { return _upperROI; }
        }

        internal PolarizationMethod PolarMethod
        {
            set {
                _polarizationMethod = value;
                NotifyPropertyChanged("PolarMethod");
                // The AoLP variants span -90° to 90° and the DoLP variants span 0% to 100%. Every
                // other method is labelled as radiance and also spans 0% to 100%.
                switch (_polarizationMethod)
                {
                    case PolarizationMethod.POLAR_AOLP:
                    case PolarizationMethod.POLAR_AOLP_SCALED:
                        TitleROI = "Heatmap Range (Angle of Polarization)";
                        HeatmapRange.LowerTextValue = "-90°";
                        HeatmapRange.UpperTextValue = "90°";
                        break;
                    case PolarizationMethod.POLAR_DOLP:
                    case PolarizationMethod.POLAR_DOLP_SCALED:
                        TitleROI = "Heatmap Range (% Linear Polarization)";
                        HeatmapRange.LowerTextValue = "0%";
                        HeatmapRange.UpperTextValue = "100%";
                        break;
                    default:
                        TitleROI = "Heatmap Range (% Radiance)";
                        HeatmapRange.LowerTextValue = "0%";
                        HeatmapRange.UpperTextValue = "100%";
                        break;
                }
            }
            get { return _polarizationMethod; }
        }

        public String TitleROI
        {
            set { 
                _titleROI = value;
                NotifyPropertyChanged("TitleROI");
            }
            get { return _titleROI; }
        }

        private void OnButtonOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnButtonResetClick(object sender, RoutedEventArgs e)
        {
            // The stored properties change only in Window_Closing, so here they still hold the
            // values given to the constructor.
            HeatmapGradient.UpperValue = UpperColor;
            HeatmapGradient.LowerValue = LowerColor;
            HeatmapRange.UpperValue = UpperROI;
            HeatmapRange.LowerValue = LowerROI;

            // The button is disabled after the assignments, so any change events they raise
            // through GradientRangeChanges cannot leave it enabled.
            btn_reset.IsEnabled = false;
        }

        /// <summary>
        /// Save heatmap settings when window is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_Closing(object sender, CancelEventArgs e)
        {
            // This is the only place where the user's edits reach the stored properties. Cancel is
            // not set, so the close goes ahead.
            UpperColor = HeatmapGradient.UpperValue;
            LowerColor = HeatmapGradient.LowerValue;
            UpperROI = HeatmapRange.UpperValue;
            LowerROI = HeatmapRange.LowerValue;
        }

        public void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
#pragma warning restore 1591
}
