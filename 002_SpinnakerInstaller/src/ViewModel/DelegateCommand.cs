using System;
using System.Windows.Input;

namespace SpinnakerInstaller.ViewModel
{
    /// <summary>
    /// A command that runs one action and can always execute; the wizard's buttons bind to these.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}
