/*
 * Asks the user to confirm a firmware update for one device. It shows the device's information in
 * a grid, lets the user browse for an .ez2 or .zim file, and reports the outcome through FilePath
 * and Cancelled once the dialog closes. Cancelled starts true, and only the Start button with a
 * non-empty path sets it to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using SpinnakerNET;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateConfirmationDialog.xaml
    /// </summary>
    internal partial class FirmwareUpdateConfirmationDialog : Window
    {
        public string FilePath { get { return txt_path.Text; } }
        public bool Cancelled { get { return _cancelled; } }
        /// <summary>
        /// Defaults to true, so closing the window any other way counts as a cancel.
        /// </summary>
        bool _cancelled = true;

        DeviceInformation _info;
        ObservableCollection<DeviceInformation> _infos = new ObservableCollection<DeviceInformation>();

        public FirmwareUpdateConfirmationDialog(DeviceInformation camInfo)
        {
            InitializeComponent();
            _info = camInfo;

            _infos.Add(_info);
            cameraGrid.Items.Add(_info);
        }

        private void btn_browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDlg = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "Firmware files (*.ez2,*.zim)|*.ez2;*.zim",
                Title = "Select firmware file"
            };

            // Any result other than OK leaves the current path unchanged.
            System.Windows.Forms.DialogResult result = fileDlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            txt_path.Text = fileDlg.FileName;
        }

        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            // With no path, the user is asked whether to abort. No keeps the dialog open to pick a
            // file, and Yes closes it as cancelled.
            if (txt_path.Text == null || txt_path.Text.Length == 0)
            {
                MessageBoxResult result = MessageBox.Show(
                    string.Format("WARNING. {0}No firmware file specified!{0}Abort?", Environment.NewLine),
                    string.Format("Firmware Update Notice "),
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                if (result != MessageBoxResult.Yes)
                    return;

                _cancelled = true;
                Close();
            }
            else
            {
                _cancelled = false;
                Close();
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            _cancelled = true;
            Close();
        }

    }
}
