using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SpinnakerNET.GUI.Utilities;
using SpinnakerNET.GUI.WPFControls;
using System.Windows.Navigation;
using MessageBox = System.Windows.MessageBox;
using Path = System.Windows.Shapes.Path;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// Dialog to show when an insufficient link speed is detected for a camera
    /// </summary>
    public partial class LinkSpeedWarning : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared settings instance. SaveSettings reloads it, copies this dialog's flag in, and
        /// writes it back.
        /// </summary>
        private readonly WPFControls.PersistentSettings _settings;
        private bool _applyingSettings;
        private readonly bool _initializing;

        /// <summary>
        /// Specifies whether to show the link speed warning dialog going forward
        /// </summary>
        public bool DoNotShowLinkSpeedWarning { get; set; }

        /// <summary>
        /// NIC (network interface) link speed formatted into string
        /// </summary>
        public string InterfaceLinkSpeed
        {
            get { return _interfaceLinkSpeed; }
            set
            {
                _interfaceLinkSpeed = value;
                NotifyPropertyChanged("InterfaceLinkSpeed");
            }
        }

        /// <summary>
        /// Camera's max rated bandwidth
        /// </summary>
        public string CameraMaxThroughput
        {
            get { return _cameraMaxThroughput; }
            set
            {
                _cameraMaxThroughput = value;
                NotifyPropertyChanged("CameraMaxThroughput");
            }
        }

        public LinkSpeedWarning()
        {
            // Set for the whole constructor so that anything calling SaveSettings during
            // InitializeComponent returns early, before _settings is assigned.
            _initializing = true;

            InitializeComponent();

            // The XAML bindings for link speed, throughput and the checkbox resolve against this
            // window's own properties.
            DataContext = this;

            _settings = PersistentSettings.Instance;

            _initializing = false;
        }

        /// <summary>
        /// Close the dialog 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCommandHandler(object sender, RoutedEventArgs e)
        {
            // Save before closing so the checkbox choice is stored when OK runs the Close command.
            SaveSettings();
            Close();
        }

        /// <summary>
        /// Launch a new browser to open the url reference
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The URI is handed to the shell to open with its default handler. Marking it handled
            // stops further processing of the request.
            var sInfo = new ProcessStartInfo(e.Uri.AbsoluteUri);
            Process.Start(sInfo);
            e.Handled = true;
        }

        /// <summary>
        /// Apply settings
        /// </summary>
        /// <param name="settings"></param>
        public void ApplySettings(PersistentSettings settings)
        {
            try
            {
                // Keeps SaveSettings from writing while stored values are being loaded into the
                // dialog.
                _applyingSettings = true;
                // The stored flag means "show" and this property means the opposite, so the value
                // is inverted here and in FetchSettings.
                DoNotShowLinkSpeedWarning = !settings.CameraSelectionControlPersistentSettings.ShowLinkSpeedWarning;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Problem Applying Settings",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            finally
            {
                // Cleared in finally so a failure cannot leave saving suppressed.
                _applyingSettings = false;
            }
        }

        /// <summary>
        /// Fetch settings
        /// </summary>
        /// <param name="settings"></param>
        public void FetchSettings(PersistentSettings settings)
        {
            try
            {
                settings.CameraSelectionControlPersistentSettings.ShowLinkSpeedWarning =
                    !DoNotShowLinkSpeedWarning;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Problem Fetching Settings",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Save settings
        /// </summary>
        public void SaveSettings()
        {
            if (_initializing || _applyingSettings) return;
            // Reload first so the save writes the stored settings with only this dialog's flag
            // replaced.
            _settings.LoadPersistentSettings();
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Register mouse down event. This will drag the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkSpeedWarning_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button down. With WindowStyle None there is no title bar, so
            // dragging anywhere moves the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #region Property change notification

        private string _interfaceLinkSpeed;
        private string _cameraMaxThroughput;

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot cause
            // a null invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
