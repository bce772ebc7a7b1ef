/*
 * Shows a dialog for the loupe width, height and aspect ratio, with the window as its own data
 * context. The three values start from the constructor arguments. Each text change enables the OK
 * button only while all three boxes parse as numbers. OK parses the boxes into the properties and
 * closes with a true result; cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SpinnakerNET.GUI.WPFControls
{
    public partial class LoupeControl : Window, System.ComponentModel.INotifyPropertyChanged
    {
        private double _loupeHeight;
        private double _loupeWidth;
        private double _loupeAspectRatio;

        public LoupeControl(double width, double height, double aspectRatio)
        {
            InitializeComponent();
            DataContext = this;
            LoupeWidth = width;
            LoupeHeight = height;
            LoupeAspectRatio = aspectRatio;
        }

        public double LoupeHeight
        {
            get
            {
                return _loupeHeight;
            }

            set
            {
                _loupeHeight = value;
                NotifyPropertyChanged("LoupeHeight");
            }
        }

        public double LoupeWidth
        {
            get
            {
                return _loupeWidth;
            }

            set
            {
                _loupeWidth = value;
                NotifyPropertyChanged("LoupeWidth");
            }
        }

        public double LoupeAspectRatio
        {
            get
            {
                return _loupeAspectRatio;
            }

            set
            {
                _loupeAspectRatio = value;
                NotifyPropertyChanged("LoupeAspectRatio");
            }
        }

        /// <summary>
        /// Uses &amp;= rather than &amp;&amp; so all three boxes are parsed. The parsed numbers are
        /// discarded and only success counts, so text like "abc" or an empty box fails.
        /// </summary>
        private bool IsTextAllowed()
        {
            double test = 0;
            bool success = true;
            success &= Double.TryParse(m_txt_loupeWidth.Text,out test);
            success &= Double.TryParse(m_txt_loupeHeight.Text, out test);
            success &= Double.TryParse(m_txt_loupeAspectRatio.Text, out test);
            return success;
        }

        /// <summary>
        /// Runs the same check that enables the OK button.
        /// </summary>
        public bool CanClose
        {
            get
            {
                return IsTextAllowed();
            }
        }

        private void txtChanged(object sender, TextChangedEventArgs e)
        {
            btn_ok.IsEnabled = IsTextAllowed();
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
        /// Double.Parse throws on bad text, and the button is enabled only while all three boxes
        /// parse. No range is checked, so zero or negative sizes pass.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            LoupeHeight = Double.Parse(m_txt_loupeHeight.Text);
            LoupeWidth = Double.Parse(m_txt_loupeWidth.Text);
            LoupeAspectRatio = Double.Parse(m_txt_loupeAspectRatio.Text);
            // Setting DialogResult is valid only for a window opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
