/*
 * A WPF dialog that the constructor sets up as an information-style warning with a Cancel button.
 * Callers can change its title, text, icon, buttons and resizing before showing it. OK and Cancel
 * set DialogResult, which ends a dialog shown with ShowDialog. DoNotShowAgain reports the checkbox
 * state. Setting Success turns the dialog into a firmware-update result by replacing its text and
 * icon.
 */
using System;
using System.Reflection;
using System.Windows;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for WarningWindow.xaml
    /// </summary>
    internal partial class WarningWindow : Window
    {
        /// <summary>
        /// Updated on each checkbox click and read through DoNotShowAgain.
        /// </summary>
        private bool _doNotShowAgain = false;

        public bool DoNotShowAgain
        {
            get { return _doNotShowAgain; }
        }
        public enum State
        {
            OK,
            ERROR,
            INFORMATION
        }

        private State messageBoxIcon;
        private bool success;

        public WarningWindow()
        {
            InitializeComponent();
            // The ok image set here is replaced on the next line by the information image. The
            // pack URIs use the executing assembly's name, so the images resolve as resources of
            // this assembly.
            imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/ok.png", UriKind.Absolute));
            MessageBoxIcon = State.INFORMATION;
            CancelButtonVisible = true;
            MessageBoxTitle = "Warning";
            Message = "Acquisition will be stopped and restarted in order to perform this operation. Continue?";
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        #region properties

        /// <summary>
        /// The setter swaps the image to match the state. The default branch applies only to values
        /// that are not defined in State.
        /// </summary>
        public State MessageBoxIcon
        {
            get { return messageBoxIcon; }
            set
            {
                messageBoxIcon = value;
                switch (value)
                {
                    case State.OK:
                        imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/ok.png", UriKind.Absolute));
                        break;

                    case State.ERROR:
                        imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/error.png", UriKind.Absolute));
                        break;

                    case State.INFORMATION:
                        imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/information.png", UriKind.Absolute));
                        break;

                    default:
                        imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/ok.png", UriKind.Absolute));
                        break;
                }
            }
        }

        /// <summary>
        /// Overwrites Message and the image. It writes messageBoxIcon directly, so the
        /// MessageBoxIcon setter does not run a second time.
        /// </summary>
        public bool Success
        {
            get { return success; }
            set
            {
                success = value;
                if (success)
                {
                    textMessage.Text = "Camera was updated sucessfully!";
                    imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/ok.png", UriKind.Absolute));
                    messageBoxIcon = State.OK;
                }
                else
                {
                    textMessage.Text = "There was a problem performing firmware update. Please see log for detail.";
                    imageBox.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/error.png", UriKind.Absolute));
                    messageBoxIcon = State.ERROR;
                }
            }
        }

        public string MessageBoxTitle
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        public string Message
        {
            get { return textMessage.Text; }
            set { textMessage.Text = value; }
        }

        /// <summary>
        /// Collapsed also removes the button from the layout, so the remaining buttons close up.
        /// </summary>
        public bool CancelButtonVisible
        {
            get { return cancelButton.Visibility == Visibility.Visible; }
            set
            {
                if (value)
                {
                    cancelButton.Visibility = Visibility.Visible;
                }
                else
                {
                    cancelButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool CanResize
        {
            // Returns false for every resize mode other than CanResize, including modes such as
            // CanMinimize.
            get { return ResizeMode == ResizeMode.CanResize; }
            set
            {
                if (value == true)
                {
                    this.ResizeMode = ResizeMode.CanResize;
                }
                else
                {
                    this.ResizeMode = ResizeMode.NoResize;
                }

            }
        }
        #endregion

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns this value.
            this.DialogResult = true;
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Turns content sizing back on, since a manual resize switches it off, so the window
            // grows to fit the expanded section.
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Takes the state after each click, so the field always matches the checkbox's last
            // state.
            _doNotShowAgain = chk_donotshow.IsChecked.Value;
        }
    }
}
