/*
 * Gives consumers the Dispatcher that an implementation was created with.
 */
using System.Windows.Threading;

namespace Tallarex.PresentationLayer.Interfaces
{
    interface IDispatcherProvider
    {
        Dispatcher CurrentDispatcher { get; }
    }
}
