/*
 * Wraps an execute delegate and an optional predicate as a WPF ICommand. CanExecuteChanged is
 * forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own input and
 * focus triggers, and this class never raises the event itself.
 */
using System;
using System.Windows.Input;

namespace IxmeFen.ViewModels
{
    public class CommandBase : ICommand
    {
        public CommandBase(Action<object> command, Func<object, bool> canExecute = null)
        {
            // Only the action is required; a null predicate is allowed and is checked again in
            // CanExecute.
            if (command == null)
                throw new ArgumentNullException("command");
            _canExecute = canExecute;
            _command = command;
        }

        private readonly Action<object> _command;
        private readonly Func<object, bool> _canExecute;

        public void Execute(object parameter) => _command(parameter);

        /// <summary>
        /// With no predicate, the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
