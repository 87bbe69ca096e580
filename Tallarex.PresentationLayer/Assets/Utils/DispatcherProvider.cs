/*
 * Exposes, read-only through IDispatcherProvider, the Dispatcher given at construction; it cannot
 * be replaced afterwards.
 */
using Tallarex.PresentationLayer.Interfaces;
using System.Windows.Threading;

namespace Tallarex.PresentationLayer.Assets.Utils
{
    class DispatcherProvider : IDispatcherProvider
    {
        public Dispatcher CurrentDispatcher { get; private set; }

        public DispatcherProvider(Dispatcher currentDispatcher)
        {
            CurrentDispatcher = currentDispatcher;
        }
    }
}
