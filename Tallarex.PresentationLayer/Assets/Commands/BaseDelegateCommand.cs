/*
 * Keeps a process-wide busy flag for commands. Setting IsBusy stores the flag under syncObject,
 * then calls Refresh on every registered command that is still alive, so bound controls re-query
 * CanExecute. DelegateCommand constructors register commands that can be disabled through weak
 * references, so the registry does not keep a command alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Tallarex.PresentationLayer.Assets.Binding;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    public interface IDelegateCommand : ICommand
    {
        void Refresh();
    }

    public abstract class BaseDelegateCommand : BindableBase, IDelegateCommand
    {
        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        protected static object syncObject = new object();

        private static bool isBusy;

        public event EventHandler CanExecuteChanged;

        public static bool IsBusy
        {
            get { lock (syncObject) { return isBusy; } }
            set
            {
                lock (syncObject)
                {
                    isBusy = value;
                    // The loop runs over a snapshot, so removing dead references inside it does
                    // not invalidate the enumeration.
                    foreach (var item in registeredCommands.ToArray())
                    {
                        // Target is read once: it is null once the command has been collected.
                        var command = (DelegateCommand)item.Target;
                        if (command == null)
                            registeredCommands.Remove(item);
                        else
                            command.Refresh();
                    }
                }
            }
        }

        protected static List<WeakReference> registeredCommands = new List<WeakReference>();

        /// <summary>
        /// CanExecuteChanged is raised synchronously on the caller's thread; when IsBusy triggers
        /// it, syncObject is still held.
        /// </summary>
        public virtual void Refresh()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
