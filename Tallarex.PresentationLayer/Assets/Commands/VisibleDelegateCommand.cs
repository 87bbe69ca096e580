/*
 * Ties the command's IsVisible to the CanDisplay predicate. It is recomputed, with change
 * notification, whenever WPF queries CanExecute, Refresh runs or the command executes, and a
 * command whose CanDisplay is false never runs its action.
 */
using System;
using System.Windows;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    public class VisibleDelegateCommand : DelegateCommand
    {
        public Func<bool> CanDisplay { get; private set; }

        private Visibility isVisible;
        public Visibility IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        public VisibleDelegateCommand(Action execute, Func<bool> canExecute, Func<bool> canDisplay) : base(execute, canExecute)
        {
            CanDisplay = canDisplay;
        }

        public VisibleDelegateCommand(Action execute, Func<bool> canExecute, bool canBeDisabled, Func<bool> canDisplay) : base(execute, canExecute, canBeDisabled)
        {
            CanDisplay = canDisplay;
        }

        /// <summary>
        /// Visibility is updated first, then the enabled check runs inline; IsBusy is considered
        /// only when canBeDisabled is true.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            IsVisible = CanDisplay() ? Visibility.Visible : Visibility.Collapsed;

            if (canBeDisabled)
                return canExecute() && !IsBusy;
            else
                return canExecute();
        }

        /// <summary>
        /// IsVisible is updated before CanExecuteChanged fires, and the CanExecute query that
        /// follows computes it once more.
        /// </summary>
        public override void Refresh()
        {
            IsVisible = CanDisplay() ? Visibility.Visible : Visibility.Collapsed;
            base.Refresh();
        }

        /// <summary>
        /// DelegateCommand.Execute(object) calls the overridden Execute(), so the action runs only
        /// after CanDisplay is evaluated twice and canExecute once.
        /// </summary>
        public override void Execute(object parameter)
        {
            IsVisible = CanDisplay() ? Visibility.Visible : Visibility.Collapsed;
            if (IsVisible == Visibility.Visible)
                base.Execute(parameter);
        }

        public override void Execute()
        {
            IsVisible = CanDisplay() ? Visibility.Visible : Visibility.Collapsed;
            if (IsVisible == Visibility.Visible)
                base.Execute();
        }
    }
}
