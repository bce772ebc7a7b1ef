/*
 * Runs a two-step question in one window. A configure button records whether the current camera or
 * all cameras are the target. It then swaps the first panel for a question about keeping the new
 * IP settings. The Yes or No handler calls ForceIPOnDevice or ForceIPOnAll on the selection
 * control, passing true or false, and closes the window.
 */
using SpinnakerNET.GUI.WPFControls;

namespace SpinnakerNET.GUI
{
    public partial class CameraConfigurationDialog : System.Windows.Window
    {
        private CameraSelectionInternal _selectionControl;

        /// <summary>
        /// Holds the scope chosen on the first panel. The field starts at This (0), so answering
        /// the second question without a configure click targets the current selection.
        /// </summary>
        private enum ConfigMode
        {
            This = 0,
            All = 1
        }
        private ConfigMode _configMode;

        /// <summary>
        /// Stores the selection control without a null check; it is first used when Yes or No is
        /// clicked.
        /// </summary>
        internal CameraConfigurationDialog(CameraSelectionInternal selectionControl)
        {
            this.InitializeComponent();
            _selectionControl = selectionControl;
        }

        private void CloseCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void ConfigureThisButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _configMode = ConfigMode.This;

            // Hide the dialog
            ShouldConfigureDialog.Visibility = System.Windows.Visibility.Collapsed;

            // Show save persistent dialog
            SavePersistentTextBlock.Text = "Save new IP settings onto the camera?";
            SavePersistentDialog.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Makes the same panel swap as ConfigureThisButton_Click, with the plural prompt for all
        /// cameras.
        /// </summary>
        private void ConfigureAllButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _configMode = ConfigMode.All;

            // Hide the dialog
            ShouldConfigureDialog.Visibility = System.Windows.Visibility.Collapsed;

            // Show save persistent dialog
            SavePersistentTextBlock.Text = "Save new IP settings onto the cameras?";
            SavePersistentDialog.Visibility = System.Windows.Visibility.Visible;
        }

        private void YesPersistent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            switch(_configMode)
            {
                case ConfigMode.This:
                    _selectionControl.ForceIPOnDevice(_selectionControl.CurrentSelectedItem, true);
                    break;
                case ConfigMode.All:
                    _selectionControl.ForceIPOnAll(true);
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// Mirrors YesPersistent_Click with false as the persistence flag. If the ForceIP call
        /// throws, Close is skipped and the window stays open.
        /// </summary>
        private void NoPersistent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            switch (_configMode)
            {
                case ConfigMode.This:
                    _selectionControl.ForceIPOnDevice(_selectionControl.CurrentSelectedItem, false);
                    break;
                case ConfigMode.All:
                    _selectionControl.ForceIPOnAll(false);
                    break;
            }
            this.Close();
        }
    }
}
