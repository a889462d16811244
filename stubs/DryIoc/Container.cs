// Stands in for DryIoc (not served): a small container with constructor injection, singleton and
// transient reuse, instances (optionally weakly held), mappings and disposal of what it created.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DryIoc
{
    /// <summary>
    /// Keeps at most one registration per service type, and by default a second one throws unless
    /// IfAlreadyRegistered.Replace is given; in DryIoc the default is
    /// IfAlreadyRegistered.AppendNotKeyed, which keeps both registrations, and there are more
    /// options than Throw and Replace.
    /// </summary>
    public sealed class Container : IDisposable
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public Reuse Reuse;
            public object Instance;
            public WeakReference WeakInstance;
            public Type MappedTo;
        }

        private readonly Rules _rules;
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public Container(Func<Rules, Rules> configure)
        {
            _rules = configure(Rules.Default);
        }

        public void RegisterInstance<T>(T instance, Setup setup = null)
        {
            var registration = setup != null && setup.WeaklyReferenced
                ? new Registration { WeakInstance = new WeakReference(instance) }
                : new Registration { Instance = instance };
            Add(typeof(T), registration, null);
        }

        public void Register<TService, TImplementation>(Reuse reuse = null, IfAlreadyRegistered? ifAlreadyRegistered = null)
            where TImplementation : TService
        {
            Register(typeof(TService), typeof(TImplementation), reuse, ifAlreadyRegistered);
        }

        public void Register<T>(Reuse reuse = null, IfAlreadyRegistered? ifAlreadyRegistered = null)
        {
            Register(typeof(T), typeof(T), reuse, ifAlreadyRegistered);
        }

        public void Register(Type serviceType, Type implementationType, Reuse reuse = null, IfAlreadyRegistered? ifAlreadyRegistered = null)
        {
            if (!serviceType.IsAssignableFrom(implementationType) || implementationType.IsAbstract)
            {
                throw new ContainerException($"{implementationType} can't be registered as {serviceType}.");
            }

            Add(serviceType, new Registration { ImplementationType = implementationType, Reuse = reuse ?? _rules.DefaultReuse }, ifAlreadyRegistered);
        }

        /// <summary>Resolving TService resolves TRegisteredService through its own registration.</summary>
        public void RegisterMapping<TService, TRegisteredService>() where TRegisteredService : TService
        {
            Add(typeof(TService), new Registration { MappedTo = typeof(TRegisteredService) }, null);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type serviceType)
        {
            lock (_registrations)
            {
                // Wrapper types such as Func<T>, Lazy<T> and IEnumerable<T> get no special
                // handling in this stub, while DryIoc builds them from T's registration without
                // their own.
                if (!_registrations.TryGetValue(serviceType, out var registration))
                {
                    if (!CanCreateUnregistered(serviceType))
                    {
                        throw new ContainerException($"Unable to resolve {serviceType}: it is not registered.");
                    }

                    registration = new Registration { ImplementationType = serviceType, Reuse = _rules.ConcreteTypeDynamicReuse };
                    _registrations[serviceType] = registration;
                }

                if (registration.MappedTo != null)
                {
                    return Resolve(registration.MappedTo);
                }

                if (registration.WeakInstance != null)
                {
                    return registration.WeakInstance.Target
                           ?? throw new ContainerException($"Unable to resolve {serviceType}: its weakly held instance was collected.");
                }

                if (registration.Instance != null)
                {
                    return registration.Instance;
                }

                var instance = Create(registration.ImplementationType);
                if (registration.Reuse == Reuse.Singleton)
                {
                    registration.Instance = instance;
                }

                if (instance is IDisposable disposable && (registration.Reuse == Reuse.Singleton || _rules.TrackingDisposableTransients))
                {
                    _disposables.Add(disposable);
                }

                return instance;
            }
        }

        public void Dispose()
        {
            lock (_registrations)
            {
                for (var i = _disposables.Count - 1; i >= 0; i--)
                {
                    _disposables[i].Dispose();
                }

                _disposables.Clear();
                _registrations.Clear();
            }
        }

        private void Add(Type serviceType, Registration registration, IfAlreadyRegistered? ifAlreadyRegistered)
        {
            lock (_registrations)
            {
                if (_registrations.ContainsKey(serviceType)
                    && (ifAlreadyRegistered ?? _rules.DefaultIfAlreadyRegistered) == IfAlreadyRegistered.Throw)
                {
                    throw new ContainerException($"{serviceType} is already registered.");
                }

                _registrations[serviceType] = registration;
            }
        }

        private bool CanResolve(Type type)
        {
            return _registrations.ContainsKey(type) || CanCreateUnregistered(type);
        }

        private bool CanCreateUnregistered(Type type)
        {
            return _rules.ConcreteTypeDynamicReuse != null
                   && type.IsClass && !type.IsAbstract && type != typeof(string)
                   && (_rules.ConcreteTypeCondition == null || _rules.ConcreteTypeCondition(type));
        }

        private object Create(Type type)
        {
            var constructor = _rules.FactoryMethod != null
                ? _rules.FactoryMethod(type, CanResolve)
                : type.GetConstructors().Length == 1 ? type.GetConstructors()[0] : null;
            if (constructor == null)
            {
                throw new ContainerException($"Unable to resolve {type}: no public constructor with arguments the container can resolve.");
            }

            // Resolves the arguments with no check for a type that needs itself, so a dependency
            // cycle recurses until the stack overflows; DryIoc detects the cycle and throws a
            // ContainerException.
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}
