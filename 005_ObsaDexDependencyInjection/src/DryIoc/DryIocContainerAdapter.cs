using System;
using System.Linq;
using DryIoc;
using ObsaDex.DependencyInjection.Properties;

namespace ObsaDex.DependencyInjection.DryIoc
{
    /// <summary>
    /// Wraps <see href="https://bitbucket.org/dadhi/dryioc"> DryIoc </see> so that it can be used through our <see cref="IDependencyContainer"/> interface.
    /// </summary>
    public sealed class DryIocContainerAdapter : IDependencyContainer, IDisposable
    {
        #region Data

        /// <summary>
        /// Owned by this adapter and disposed with it, so every tracked singleton and disposable
        /// transient lives no longer than the adapter.
        /// </summary>
        private readonly Container _container;
        #endregion

        /// <summary>
        /// Initializes a new DryIocContainerAdapter
        /// Special note: By default, any type that is in the constructor chain and registered with the container will be
        /// resolved from the container. For example, if using this container to construct object A with a dependency
        /// of object B, and object B has already been registered with the container, the same instance of B will
        /// be used to create A.
        /// </summary>
        public DryIocContainerAdapter()
        {
            // Default reuse is singleton, so any registration that names no reuse yields one
            // shared instance; disposable transients are tracked and disposed with the container.
            _container = new Container(rules => rules.WithDefaultReuse(Reuse.Singleton)
                .WithTrackingDisposableTransients()
                .With(FactoryMethod.ConstructorWithResolvableArguments) //Some of our code relies on the default Constructor rather than the one with the most arguments. This restores that behavior.
                .WithConcreteTypeDynamicRegistrations(null, Reuse.Singleton) //allows singleton to be used after a single concrete type has been registered, or to resolve classes that haven't been registered
                .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Replace));//allows us to override existing registrations without first calling unregister

            
        }
        #region Interfaces
        /// <summary>
        /// Registers an instance to a container.
        /// </summary>
        /// <typeparam name="T">Type to register</typeparam>
        public void RegisterInstance<T>(T instance)
        {
            // With default reuse as singleton and Replace as the default, registering a second
            // instance of the same T replaces the first rather than adding to it.
            _container.RegisterInstance(instance);
        }

        /// <summary>
        /// The container holds the instance only weakly, so it can be collected while still
        /// registered if nothing else keeps it alive.
        /// </summary>
        public void RegisterWeakRefInstance<T>(T instance)
        {
            _container.RegisterInstance(instance, setup: Setup.With(weaklyReferenced: true));
        }

        /// <summary>
        /// Resolves an instance from the constructed container.      
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <returns>The instance resolved</returns>
        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Resolves an instance from the constructed container.
        /// 
        /// </summary>
        /// <param name="t">Type</param>
        /// <returns>The instance resolved</returns>
        public object Resolve(Type t)
        {
            return _container.Resolve(t);
        }

        /// <summary>
        /// Registers a transient of TTo to be returned when TFrom is resolved.
        /// </summary>
        /// <typeparam name="TFrom">From</typeparam>
        /// <typeparam name="TTo">To</typeparam>
        public void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            // Replace is passed explicitly here, so a later call for the same TFrom swaps the
            // implementation instead of failing or adding a second one.
            _container.Register<TFrom, TTo>(Reuse.Transient, ifAlreadyRegistered: IfAlreadyRegistered.Replace);
        }

        /// <summary>
        /// Registers a transient of T to be returned when T is resolved.
        /// </summary>
        /// <typeparam name="T">To</typeparam>
        public void RegisterTransient<T>()
        {
            // Unlike the constructor's default, each resolve of T creates a new instance;
            // disposable ones are still tracked and disposed with the container.
            _container.Register<T>(Reuse.Transient);
        }

        /// <summary>
        /// Registers a mapping between the types specified.
        /// </summary>
        /// <typeparam name="TFrom">from</typeparam>
        /// <typeparam name="TTo">to</typeparam>
        public void RegisterMapping<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            // Resolving TFrom goes through whatever registration TTo already has, so TTo must be
            // registered first with its own reuse.
            _container.RegisterMapping<TFrom, TTo>();
        }

        /// <summary>
        /// Registers a singleton as TTo but resolves as TFrom.
        /// For example, you could register TTo as a Service and resolve it as TService.
        /// </summary>
        /// <typeparam name="TFrom">From</typeparam>
        /// <typeparam name="TTo">To</typeparam>
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _container.Register<TFrom, TTo>(Reuse.Singleton);
        }

        /// <summary>
        /// Registers a type as a singleton.
        /// </summary>
        /// <param name="from">The type to register the type as. Should be an interface or a base class.</param>
        /// <param name="t">The type to register as a singleton</param>
        public void RegisterSingleton(Type from, Type t)
        {
            // Both types are checked only at run time, so t must be assignable to from or the
            // container rejects the registration.
            _container.Register(from, t, Reuse.Singleton);
        }

        /// <summary>
        /// Registers T as a singleton with the given container.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        public void RegisterSingleton<T>()
        {
            _container.Register<T>(Reuse.Singleton);
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only the disposing path releases the container; calling it a second time does nothing
        /// because of the flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _container.Dispose();
                }

                disposedValue = true;
            }
        }       

        public void Dispose()
        {
            Dispose(disposing: true);
            // The class has no finalizer, so this call only keeps to the standard dispose pattern.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
