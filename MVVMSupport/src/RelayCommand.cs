using System;
using System.Windows.Input;

namespace MVVMSupport
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// WPF переспрашивает CanExecute по CommandManager.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CommandManager raises RequerySuggested on its own triggers, such as input and focus
            // changes, and holds these handlers weakly.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no canExecute the command is always enabled.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
