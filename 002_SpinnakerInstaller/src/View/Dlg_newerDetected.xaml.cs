using System.Windows.Controls;

namespace SpinnakerInstaller.View
{
    /// <summary>
    /// A wizard page; RootView binds its named elements to the view model, and its buttons bind
    /// to the view model's commands through the DataContext it inherits from RootView.
    /// </summary>
    public partial class Dlg_newerDetected : UserControl
    {
        public Dlg_newerDetected()
        {
            InitializeComponent();
        }
    }
}
