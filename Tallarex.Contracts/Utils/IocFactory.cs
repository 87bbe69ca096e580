using System;
using System.Collections.Generic;

namespace Tallarex.Contracts.Utils
{
    /// <summary>
    /// Holds the one container the program registers its parts in.
    /// </summary>
    public static class IocFactory
    {
        public static IocContainer Container { get; } = new IocContainer();
    }

    /// <summary>
    /// Maps a type to a factory. Each Resolve calls the factory again, so every caller gets a new
    /// instance; a later Register of the same type replaces the earlier one.
    /// </summary>
    public class IocContainer
    {
        private readonly Dictionary<Type, Func<IocContainer, object>> factories = new Dictionary<Type, Func<IocContainer, object>>();

        public void Register<T>(Func<IocContainer, T> factory)
        {
            lock (factories)
            {
                factories[typeof(T)] = c => factory(c);
            }
        }

        public T Resolve<T>()
        {
            Func<IocContainer, object> factory;
            lock (factories)
            {
                if (!factories.TryGetValue(typeof(T), out factory))
                    throw new InvalidOperationException("Nothing is registered for " + typeof(T).FullName);
            }
            return (T)factory(this);
        }
    }
}
