using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PelriFen.Core.Common
{
    /// <summary>
    /// Command over an asynchronous method; ExecuteAsync lets a caller wait for the work, while
    /// Execute starts it as a bound control does.
    /// </summary>
    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync();
        }

        /// <summary>
        /// Runs the method when CanExecute allows it, as a disabled control would not.
        /// </summary>
        public Task ExecuteAsync()
        {
            return CanExecute(null) ? _execute() : Task.CompletedTask;
        }

        public void RaiseCanExecuteChange()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
