using System.Windows.Controls;
using SpinnakerInstaller.ViewModel;

namespace SpinnakerInstaller.View
{
    /// <summary>
    /// A wizard page; RootView binds its named elements, and its buttons bind to the commands of
    /// the view model it is given.
    /// </summary>
    public partial class Dlg_verifyReady : UserControl
    {
        public Dlg_verifyReady(InstallViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
