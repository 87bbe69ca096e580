/*
 * A WPF application whose constructor registers an IDispatcherProvider wrapping its own
 * dispatcher, so it must be built before anything resolves that provider.
 */
using Tallarex.Contracts.Utils;
using Tallarex.PresentationLayer.Assets.Utils;
using Tallarex.PresentationLayer.Interfaces;
using System.Windows;

namespace Tallarex.PresentationLayer
{
    class TallarexGUIApp :     Application
    {
        public TallarexGUIApp() : base()
        {
            IocFactory.Container.Register<IDispatcherProvider>(c => new DispatcherProvider(Current.Dispatcher));


        }
    }
}
