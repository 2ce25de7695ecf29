// Stand-in for Prism.Core's commands, which are not available from the package registry here.
// The app passes no canExecute delegates, so a command can always run.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs a delegate when executed.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>
        /// A flag the app sets while the command's work runs, to ignore repeated taps.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Never raised: CanExecute is always true.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        public override void Execute(object parameter)
        {
            executeMethod();
        }
    }

    /// <summary>
    /// A command whose parameter (e.g. the tapped item) is passed to the delegate.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        public override void Execute(object parameter)
        {
            executeMethod((T)parameter);
        }
    }
}
