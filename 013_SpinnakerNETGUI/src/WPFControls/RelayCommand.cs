using System;
using System.Diagnostics;
using System.Windows.Input;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// ICommand that forwards Execute and CanExecute to delegates; the parameter is ignored by
    /// both.
    /// </summary>
    internal class RelayCommand : ICommand
    {
        readonly Func<bool> _canExecute;
        readonly Action _execute;

        public RelayCommand(Action execute): this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">
        /// Method to execute when the command is invoked, cannot be <see langword="null"/>.
        /// </param>
        /// <param name="canExecute">
        /// Method used to determine if the command can execute, may be <see langword="null"/>.
        /// </param>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // Execute has no null check of its own, so the delegate must be present from
            // construction.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Provides the enabled state of the UI element this <see cref="ICommand"/>
        /// is attached to.
        /// </summary>
        /// <remarks>
        /// <para>The <see cref="CommandManager.RequerySuggested"/> is used to enable the
        /// UI element if any event requests it, which is generally early enough.</para>
        /// <para>If we only used the standard CommandManager mechanism then the UI states
        /// may or may not get updated.</para>
        /// </remarks>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // With no predicate the enabled state never changes, so no handler is hooked to
                // RequerySuggested.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Indicates if the command can execute.
        /// </summary>
        /// <param name="parameter"><see cref="ICommand"/> specific data.</param>
        /// <returns><see langword="true"/> if the command can execute, <see langword="false"/> otherwise.</returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled.
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter"><see cref="ICommand"/> specific data.</param>
        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
