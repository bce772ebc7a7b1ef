using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SpinnakerInstaller.View
{
    /// <summary>
    /// The last page; RootView binds its named elements, and its Finish button ends the wizard
    /// through the view model's CancelCommand.
    /// </summary>
    public partial class Dlg_finished : UserControl
    {
        public Dlg_finished()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the temporary folder, where Burn writes the setup log.
        /// </summary>
        private void TempLink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Path.GetTempPath());
        }
    }
}
