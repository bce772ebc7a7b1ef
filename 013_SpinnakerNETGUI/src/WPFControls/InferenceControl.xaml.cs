/*
 * Runs a settings window for inference text: a label file path, a minimum confidence, and the font
 * family, size, color and border color. The constructor loads the current values into the
 * controls. Each control's change handler writes back through an internal property, and each
 * property setter raises the shared SettingsChanged flag when its value differs. The apply button
 * raises NotifyInferenceAppliedEvent so subscribers can read the internal properties, then clears
 * the flag; cancel just closes the window. The window is its own data context, so bindings can
 * reach FontSizes, NamedColors and SettingsChanged.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SpinnakerNET.GUI.WPFControls
{
    public partial class InferenceControl : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One dialog instance is reused for every browse click.
        /// </summary>
        private OpenFileDialog _openInferenceLabelDialog;
        private string _inferenceLabelFilePath;
        private double _inferenceMinConfidence;
        private double _inferenceFontSize;
        private FontFamily _inferenceFontFamily;
        private Brush _inferenceFontColor;
        private Brush _inferenceBorderColor;
        /// <summary>
        /// Every setter below raises this when its value changes. Only the constructor and the
        /// apply button clear it, so setting a value back to its original does not clear it.
        /// </summary>
        private bool _settingsChanged;
        public event NotifyInferenceAppliedDelegate NotifyInferenceAppliedEvent;
        internal InferenceControl(string labelPath, double minConfidence, FontFamily fontFamily, double fontSize, 
            Brush fontColor, Brush borderColor)
        {
            InitializeComponent();
            // Bindings in the window resolve against this instance.
            DataContext = this;
            _openInferenceLabelDialog = new OpenFileDialog();

            _inferenceLabelFilePath = labelPath;
            txt_fileName.Text = _inferenceLabelFilePath;

            _inferenceMinConfidence = minConfidence;
            txt_minConfidence.Text = _inferenceMinConfidence.ToString();

            _inferenceFontFamily = fontFamily;
            fontFamilyComboBox.SelectedValue = _inferenceFontFamily;

            FontSizes = new ObservableCollection<double>();
            var defaults = new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
            foreach (var size in defaults)
            {
                FontSizes.Add(size);
            }
            // A size that is not among the defaults goes to the front of the list so it can be
            // selected. For example, 13 gives 13, 8, 9, 10 and so on, while 12 leaves the list as
            // it is.
            if (!FontSizes.Contains(fontSize))
            {
                FontSizes.Insert(0, fontSize);
            }
            _inferenceFontSize = fontSize;
            fontSizeComboBox.SelectedValue = _inferenceFontSize;

            NamedColors = GetColors();
            _inferenceFontColor = fontColor;
            // The passed brushes must be SolidColorBrush instances whose color matches one of the
            // named colors, or the cast or First throws. When several names share a color, the
            // first match is selected.
            fontColorComboBox.SelectedValue = NamedColors.Where(x => x.Value == ((SolidColorBrush)fontColor).Color).First();

            _inferenceBorderColor = borderColor;
            borderColorComboBox.SelectedValue = NamedColors.Where(x => x.Value == ((SolidColorBrush)borderColor).Color).First();

            // Filling the controls can fire their change handlers, so the flag is cleared only
            // after everything is loaded.
            SettingsChanged = false;
        }

        public bool SettingsChanged
        {
            get
            {
                return _settingsChanged;
            }

            // Notifies on every set, even when the value is unchanged.
            set
            {
                _settingsChanged = value;
                NotifyPropertyChanged("SettingsChanged");
            }
        }

        internal string InferenceLabelFilePath
        {
            get
            {
                return _inferenceLabelFilePath;
            }

            set
            {
                // An edit that ends on the same text marks nothing, but any step that differs
                // leaves the flag set.
                if (value != _inferenceLabelFilePath)
                {
                    SettingsChanged = true;
                }
                _inferenceLabelFilePath = value;
            }
        }

        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog leaves the current path as it is.
            if (_openInferenceLabelDialog.ShowDialog() == true)
            {
                InferenceLabelFilePath = _openInferenceLabelDialog.FileName;
                txt_fileName.Text = _inferenceLabelFilePath;
            }
        }

        /// <summary>
        /// Fires on each keystroke and also when the browse button or the constructor writes the
        /// box, so typed and browsed paths take the same route.
        /// </summary>
        private void txt_fileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            InferenceLabelFilePath = txt_fileName.Text;
        }

        internal double InferenceMinConfidence
        {
            get
            {
                return _inferenceMinConfidence;
            }

            set
            {
                if (value != _inferenceMinConfidence)
                {
                    SettingsChanged = true;
                }
                _inferenceMinConfidence = value;
            }
        }

        private void txt_minConfidence_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The previous value is kept so that text which does not parse, such as an empty box
            // or "abc", is replaced at once. That reassignment raises this handler again with
            // parseable text. Parsing follows the current culture and no range is checked, so 1.5
            // or -1 is stored as is.
            double oldMinConfidence = _inferenceMinConfidence;
            try
            {
                InferenceMinConfidence = Convert.ToDouble(txt_minConfidence.Text);
            }
            catch (Exception)
            {
                txt_minConfidence.Text = oldMinConfidence.ToString();
            }
        }

        /// <summary>
        /// Closes without raising the applied event, so changes made since the last apply are not
        /// passed on, and the flag is left as it is.
        /// </summary>
        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        internal double InferenceFontSize
        {
            get
            {
                return _inferenceFontSize;
            }

            set
            {
                if (value != _inferenceFontSize)
                {
                    SettingsChanged = true;
                }
                _inferenceFontSize = value;
            }
        }

        public ObservableCollection<double> FontSizes { get; private set; }

        private void fontSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while the typed text matches no item; the lost-focus handler
            // deals with that case.
            if (fontSizeComboBox.SelectedValue != null)
            {
                InferenceFontSize = (double)fontSizeComboBox.SelectedValue;
            }
        }

        private void fontSizeComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // For example, typing 13 inserts 13 at the front and selects it. That re-enters the
            // selection handler before the size is set again below.
            if (fontSizeComboBox.SelectedValue == null)
            {
                // Text that is not a number puts the current size back.
                double newValue;
                if (!double.TryParse(fontSizeComboBox.Text, out newValue))
                {
                    fontSizeComboBox.Text = _inferenceFontSize.ToString();
                    return;
                }
                if (!FontSizes.Contains(newValue))
                {
                    FontSizes.Insert(0, newValue);
                    fontSizeComboBox.SelectedValue = newValue;
                }
                InferenceFontSize = newValue;
            }
        }

        internal FontFamily InferenceFontFamily
        {
            get
            {
                return _inferenceFontFamily;
            }

            set
            {
                if (value != _inferenceFontFamily)
                {
                    SettingsChanged = true;
                }
                _inferenceFontFamily = value;
            }
        }

        private void fontFamilyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fontFamilyComboBox.SelectedValue != null)
            {
                InferenceFontFamily = (FontFamily)fontFamilyComboBox.SelectedValue;
            }
        }

        private void fontColorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items are name and color pairs from NamedColors; the chosen color is wrapped in a
            // fresh brush.
            if (fontColorComboBox.SelectedItem != null)
            {
                var selectedValue = (KeyValuePair<string, Color>)fontColorComboBox.SelectedItem;
                InferenceFontColor = new SolidColorBrush(selectedValue.Value);
            }
        }
        internal Brush InferenceFontColor
        {
            get
            {
                return _inferenceFontColor;
            }

            set
            {
                // Brushes compare by reference, and the selection handlers always build a new
                // brush, so any color selection sets the flag, even when the color is the same.
                if (value != _inferenceFontColor)
                {
                    SettingsChanged = true;
                }
                _inferenceFontColor = value;
            }
        }

        /// <summary>
        /// The window stays open after applying, so further edits can be applied again.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // Notify drawing page that the settings have changed
            NotifyInferenceApplied();
            SettingsChanged = false;
        }

        public void NotifyInferenceApplied()
        {
            // Nothing happens when no one subscribes.
            if (NotifyInferenceAppliedEvent != null)
            {
                NotifyInferenceAppliedEvent();
            }
        }

        public void NotifyPropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( propertyName ) );
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reflects over the static Color properties of the WPF Colors class and pairs each name
        /// with its value. The query is deferred, so every enumeration of the result repeats the
        /// reflection and yields new pairs.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, Color>> GetColors()
        {
            return typeof(Colors).GetProperties()
                .Where(prop => typeof(Color).IsAssignableFrom(prop.PropertyType))
                .Select(prop => new KeyValuePair<string, Color>(prop.Name, (Color)prop.GetValue(null, null)));
        }

        public IEnumerable<KeyValuePair<string, Color>> NamedColors { get; private set; }

        internal Brush InferenceBorderColor
        {
            get
            {
                return _inferenceBorderColor;
            }

            set
            {
                if (value != _inferenceBorderColor)
                {
                    SettingsChanged = true;
                }
                _inferenceBorderColor = value;
            }
        }

        /// <summary>
        /// Works like the font color handler, but for the border brush.
        /// </summary>
        private void borderColorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (borderColorComboBox.SelectedItem != null)
            {
                var selectedValue = (KeyValuePair<string, Color>)borderColorComboBox.SelectedItem;
                InferenceBorderColor = new SolidColorBrush(selectedValue.Value);
            }
        }
    }

    /// <summary>
    /// Builds a new solid brush from a Color for one-way bindings. Any other value type, or null,
    /// makes the cast throw, and converting back is not supported.
    /// </summary>
    [ValueConversion(typeof(Color), typeof(Brush))]
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new SolidColorBrush((Color)(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
