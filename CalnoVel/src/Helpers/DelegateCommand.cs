/*
 * Adapts delegates to WPF's ICommand: Execute runs a stored action, CanExecute asks an optional
 * predicate, and WPF's CommandManager decides when CanExecute is asked again.
 * DelegateCommandWithParam reuses the predicate handling through the protected constructor and
 * replaces Execute so that it passes a typed argument.
 */
using System;
using System.Windows.Input;

namespace CalnoVel.Helpers
{
    /// <summary>
    /// To avoid having to create a command for each action
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _command;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so bound controls ask
        /// CanExecute again when WPF sees input or focus changes, not when this class raises
        /// anything.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Leaves _command null, so a subclass built through this constructor has to override
        /// Execute.
        /// </summary>
        protected DelegateCommand(Func<bool> canExecute = null)
        {
            _canExecute = canExecute;
        }

        public DelegateCommand(Action command, Func<bool> canExecute = null)
        {
            if (command == null)
            {
                throw new ArgumentNullException();
            }

            _canExecute = canExecute;
            _command = command;
        }

        public virtual void Execute(object parameter)
        {
            _command();
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; neither class looks at the
            // parameter here.
            return _canExecute == null || _canExecute();
        }
    }

    public class DelegateCommandWithParam<T> : DelegateCommand
    {

        private readonly Action<T> _commandWithParam;

        public DelegateCommandWithParam(Action<T> commandWithParam, Func<bool> canExecute = null):base(canExecute)
        {
            if (commandWithParam == null)
            {
                throw new ArgumentNullException();
            }

            _commandWithParam = commandWithParam;
        }

        public override void Execute(object parameter)
        {
            // A parameter of another type, or null, is not rejected: the action gets default(T)
            // instead, so DelegateCommandWithParam<int> given a string receives 0.
            if (parameter is T)
            {
                _commandWithParam((T) parameter);
            }
            else
            {
                _commandWithParam(default(T));
            }
        }
    }

}
