using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SpinnakerInstaller.Model;
using SpinnakerInstaller.View;
using SpinnakerInstaller.ViewModel;

[assembly: BootstrapperApplication(typeof(SpinnakerInstaller.SpinnakerBootstrapperApplication))]

namespace SpinnakerInstaller
{
    /// <summary>
    /// The class Burn starts: BootstrapperCore.config names this assembly, and the assembly
    /// attribute above names this class.
    /// </summary>
    public class SpinnakerBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        /// Builds the model, the view model and the window, starts detection and runs the window's
        /// dispatcher until the wizard ends; the engine then quits with the install's result.
        /// </summary>
        protected override void Run()
        {
            BootstrapperApplicationModel model = new BootstrapperApplicationModel(this);
            InstallViewModel viewModel = new InstallViewModel(model);
            RootView view = new RootView(viewModel);
            view.Show();
            model.SetWindowHandle(view);
            this.Engine.Detect();
            Dispatcher.Run();
            this.Engine.Quit(model.FinalResult);
        }
    }
}
