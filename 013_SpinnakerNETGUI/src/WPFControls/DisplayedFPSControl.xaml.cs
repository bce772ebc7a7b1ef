/*
 * A small WPF window for editing a frame-rate value, bound to itself: the constructor makes the
 * window its own DataContext, so XAML bindings reach DisplayedFPS and EnableFPSControl, and their
 * setters raise PropertyChanged. Text is accepted only while it parses as a float, and the OK
 * button is enabled or disabled to match. Enter or the button sets NewChangesMade and closes the
 * window, so the caller can check that flag and read DisplayedFPS once the window has closed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for DisplayedFPSControl.xaml
    /// Does not stream images, but only displays nominal framerate setting, if supported by camera
    /// </summary>
    public partial class DisplayedFPSControl : Window, INotifyPropertyChanged
    {

        private float _displayedFPS = 0;
        private Boolean _enableFPSControl = false;
        private Boolean _newChangesMade = false;

        public float DisplayedFPS
        {
            get { return _displayedFPS; }
            set
            {
                _displayedFPS = value;
                NotifyPropertyChanged("DisplayedFPS");
            }

        }

        public Boolean EnableFPSControl
        {
            get { return _enableFPSControl; }
            set
            {
                _enableFPSControl = value;
                NotifyPropertyChanged("EnableFPSControl");
            }

        }

        /// <summary>
        /// True only while the box text currently parses as a float, whether or not that text has
        /// reached DisplayedFPS yet.
        /// </summary>
        public Boolean CanClose
        {
            get { return IsTextAllowed(this.txt_FPS.Text); }
        }

        public Boolean NewChangesMade
        {
            get { return _newChangesMade; }
            set { _newChangesMade = value; }
        }

        public void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public DisplayedFPSControl()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Uses culture-sensitive float.TryParse, so the accepted decimal separator follows the
        /// current culture, and empty text is rejected.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            float value;
            return float.TryParse(text, out value);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && IsTextAllowed(this.txt_FPS.Text))
            {
                // The text is pushed into the bound source before closing, which matters when the
                // binding does not update on every keystroke.
                _newChangesMade = true;
                ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
                this.Close();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // No parse check is needed here because the button is only enabled while the text
            // parses; see txt_FPS_TextChanged.
            _newChangesMade = true;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the text box handler, this window-level Enter path closes without an explicit
            // UpdateSource on the binding.
            if (e.Key == Key.Enter && IsTextAllowed(this.txt_FPS.Text))
            {
                _newChangesMade = true;
                this.Close();
            }
        }

        private void txt_FPS_TextChanged(object sender, TextChangedEventArgs e)
        {
            btn_ok.IsEnabled = IsTextAllowed(this.txt_FPS.Text);
        }
    }
}
