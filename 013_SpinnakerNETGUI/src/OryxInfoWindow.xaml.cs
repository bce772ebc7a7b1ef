/*
 * Shows an info window whose DoNotShowOryxInfo property is the inverse of ShowOryxInfo in the
 * shared PersistentSettings instance. ApplySettings reads the stored value into the property.
 * SaveSettings runs when the close command fires: it reloads settings from storage, copies the
 * property back through FetchSettings and saves, so only this one flag changes. Two flags make
 * SaveSettings return early during construction or while ApplySettings runs. Hyperlink clicks
 * start a process for the link's URI.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

using System.Diagnostics;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

using SpinnakerNET.GUI.WPFControls;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// Interaction logic for OryxInfoWindow.xaml
    /// </summary>
    internal partial class OryxInfoWindow : Window
    {
        /// <summary>
        /// A value of false here is saved as ShowOryxInfo true, and true is saved as false.
        /// </summary>
        public bool DoNotShowOryxInfo
        {
            get;
            set;
        }

        // Persistent settings
        PersistentSettings _settings;

        private bool _applyingSettings = false;
        private bool _initializing = false;

        public OryxInfoWindow()
        {
            // Set first, so that a save triggered while the XAML loads is skipped.
            _initializing = true;
            InitializeComponent();

            this.Owner = Application.Current.MainWindow;
            this.DataContext = this; // Must be put after initialize component!

            _settings = PersistentSettings.Instance;

            _initializing = false;
        }

        private void CloseCommandHandler(object sender, RoutedEventArgs e)
        {
            SaveSettings();
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Stops the hyperlink from also handling the navigation after the process is started.
            e.Handled = true;
        }

        public void ApplySettings(PersistentSettings settings)
        {
            try
            {
                // Cleared in finally, so a failed read cannot leave saving blocked. Errors appear
                // as an exclamation message box.
                _applyingSettings = true;

                DoNotShowOryxInfo = !settings.CameraSelectionControlPersistentSettings.ShowOryxInfo;
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Problem Applying Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            finally
            {
                _applyingSettings = false;
            }
        }

        public void FetchSettings(PersistentSettings settings)
        {
            try
            {
                settings.CameraSelectionControlPersistentSettings.ShowOryxInfo = !DoNotShowOryxInfo;
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Problem Fetching Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        public void SaveSettings()
        {
            if (_initializing || _applyingSettings)
            {
                return;
            }
            _settings.LoadPersistentSettings(); // Make sure to get cam selection control's settings
            // Writes this window's flag into the freshly loaded settings before they are saved.
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }
    }
}
