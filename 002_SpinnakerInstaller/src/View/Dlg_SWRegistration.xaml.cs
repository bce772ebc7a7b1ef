/*
 * WPF user control code-behind whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinnakerInstaller.View
{
    public partial class Dlg_swRegistration : UserControl
    {
        public Dlg_swRegistration()
        {
            InitializeComponent();
        }
    }
}
