/*
 * Adds a read-only Header text, set once at construction, to a visibility-aware command.
 */
using System;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    public class HeaderedDelegateCommand : VisibleDelegateCommand
    {
        public string Header { get; private set; }

        public HeaderedDelegateCommand(Action execute, Func<bool> canExecute, Func<bool> canDisplay, string header) : base(execute, canExecute, canDisplay)
        {
            Header = header;
        }
    }
}
