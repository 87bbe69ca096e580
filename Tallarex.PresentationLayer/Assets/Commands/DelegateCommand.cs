using System;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    /// <summary>
    /// Command without parameter; by default it is disabled while BaseDelegateCommand.IsBusy is
    /// true.
    /// </summary>
    public class DelegateCommand : BaseDelegateCommand
    {
        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;

            //add this instance to list of weaks - not to reserve memory - for refreshing during IsBusy
            lock (syncObject) registeredCommands.Add(new WeakReference(this));

            this.canBeDisabled = true;
        }

        /// <summary>
        /// With canBeDisabled false, IsBusy is ignored and the command is not refreshed when IsBusy
        /// changes.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute, bool canBeDisabled)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            this.canBeDisabled = canBeDisabled;

            //add this instance to list of weaks - not to reserve memory - for refreshing during IsBusy
            if (canBeDisabled)
                lock (syncObject) registeredCommands.Add(new WeakReference(this));
        }

        public DelegateCommand(Action execute) : this(execute, () => true) { }

        public override bool CanExecute(object parameter)
        {
            if (canBeDisabled)
                return canExecute() && !IsBusy;
            else
                return canExecute();
        }

        public override void Execute(object parameter)
        {
            Execute();
        }

        /// <summary>
        /// Rechecks canExecute but not IsBusy, so a direct call still runs while busy.
        /// </summary>
        public virtual void Execute()
        {
            if (canExecute())
                execute();
        }

        protected Func<bool> canExecute;
        protected Action execute;

        protected bool canBeDisabled;
    }
}
