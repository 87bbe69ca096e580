/*
 * Wraps a typed action and predicate. The object parameter is cast to T on each call, and Execute
 * runs the action only when the predicate accepts the same value.
 */
using System;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    public class DelegateCommand<T> : BaseDelegateCommand
    {
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            return canExecute((T)parameter);
        }

        public override void Execute(object parameter)
        {
            if (canExecute((T)parameter))
                execute((T)parameter);
        }

        /// <summary>
        /// Both delegates get default(T), for example null when T is a reference type.
        /// </summary>
        public void Execute()
        {
            if (canExecute(default(T)))
                execute(default(T));
        }

        private Func<T, bool> canExecute;
        private Action<T> execute;
    }
}
