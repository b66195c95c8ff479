using System;
using System.Windows.Input;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.ViewModels
{
    /// <summary>
    /// Representation of relay command
    /// </summary>
    internal class RelayCommand : ICommand
    {
        /// <summary>
        /// Action
        /// </summary>
        private readonly Action _action;

        /// <summary>
        /// Function deciding whether the action can be executed
        /// </summary>
        private readonly Func<bool> _func;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="func">The func.</param>
        public RelayCommand(Action action, Func<bool> func)
        {
            _action = action;
            _func = func;
        }

        /// <summary>
        /// Raises the can execute changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // The event is only raised on demand; bound controls re-query CanExecute when
            // RaiseCanExecuteChanged is called.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }
        #region ICommand Member

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always executable.
            return _func == null || _func();
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method that will be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // The parameter is ignored and CanExecute is not checked again, so direct callers must
            // check it themselves.
            _action();
        }
        #endregion
    }
}
