/*
 * Shows an info window bound to itself, whose DoNotShowFireflyDLInfo property is stored inverted
 * as ShowFireflyDLInfo in the shared PersistentSettings instance. ApplySettings copies the stored
 * flag into the property. On close, SaveSettings reloads settings from storage, writes the
 * property back through FetchSettings and saves, so other saved values are kept. SaveSettings does
 * nothing while the constructor or ApplySettings is running. Hyperlinks open their URI in a
 * separate process.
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
    /// Interaction logic for FireflyDLInfoWindow.xaml
    /// </summary>
    internal partial class FireflyDLInfoWindow : Window
    {
        /// <summary>
        /// Holds the inverse of the stored flag: true here is saved as ShowFireflyDLInfo false.
        /// </summary>
        public bool DoNotShowFireflyDLInfo
        {
            get;
            set;
        }

        // Persistent settings
        PersistentSettings _settings;

        private bool _applyingSettings = false;
        private bool _initializing = false;

        public FireflyDLInfoWindow()
        {
            // Raised before InitializeComponent so that a SaveSettings call during XAML loading
            // returns without touching storage.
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
            // Marks the navigation as handled after the link is opened, so the hyperlink does not
            // navigate on its own.
            e.Handled = true;
        }

        public void ApplySettings(PersistentSettings settings)
        {
            try
            {
                // Set inside the try so that the finally clears it even when reading the settings
                // throws. Such failures only show a warning box and are not rethrown.
                _applyingSettings = true;

                DoNotShowFireflyDLInfo = !settings.CameraSelectionControlPersistentSettings.ShowFireflyDLInfo;
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Problem Applying Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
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
                settings.CameraSelectionControlPersistentSettings.ShowFireflyDLInfo = !DoNotShowFireflyDLInfo;
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Problem Fetching Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        public void SaveSettings()
        {
            if (_initializing || _applyingSettings)
            {
                return;
            }
            _settings.LoadPersistentSettings(); // Make sure to get cam selection control's settings
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }
    }
}
