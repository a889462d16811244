/*
 * Checks the container adapter through IDependencyContainer and Dispose: sharing of singletons,
 * new transients, replacement by later registrations, mappings, constructor choice, disposal, weak
 * registrations, and the errors for unknown types and mismatched registrations.
 */
using System;
using System.Runtime.CompilerServices;
using ObsaDex.DependencyInjection.DryIoc;
using Xunit;

namespace ObsaDex.DependencyInjection.Tests
{
    public class DryIocContainerAdapterTests
    {
        public interface IService { }

        public interface IUnregistered { }

        public class Service : IService { }

        public class OtherService : IService { }

        public class Disposable : IDisposable
        {
            public bool Disposed { get; private set; }
            public void Dispose() => Disposed = true;
        }

        /// <summary>
        /// Has three constructors, taking no service, one service or two, so the container must
        /// pick one; only the one-argument form sets Service.
        /// </summary>
        public class Consumer
        {
            public Consumer() { }
            public Consumer(IService service) { Service = service; }
            public Consumer(IService service, IUnregistered unregistered) { }
            public IService Service { get; }
        }

        /// <summary>
        /// xUnit creates a new test class instance for each test, so every test starts with an
        /// empty container.
        /// </summary>
        private readonly DryIocContainerAdapter _container = new DryIocContainerAdapter();

        [Fact]
        public void SingletonsAreSharedAndTransientsAreNew()
        {
            _container.RegisterSingleton<IService, Service>();
            _container.RegisterTransient<Disposable>();

            Assert.Same(_container.Resolve<IService>(), _container.Resolve<IService>());
            Assert.NotSame(_container.Resolve<Disposable>(), _container.Resolve<Disposable>());
            // The test expects Service, registered only as the singleton behind IService, to
            // resolve to one shared instance as well.
            Assert.Same(_container.Resolve<Service>(), _container.Resolve<Service>());
        }

        [Fact]
        public void LaterRegistrationReplacesEarlierOne()
        {
            _container.RegisterType<IService, Service>();
            _container.RegisterType<IService, OtherService>();
            _container.RegisterInstance("first");
            _container.RegisterInstance("second");

            Assert.IsType<OtherService>(_container.Resolve(typeof(IService)));
            Assert.Equal("second", _container.Resolve<string>());
        }

        [Fact]
        public void MappingResolvesThroughTheTargetsRegistration()
        {
            _container.RegisterSingleton<Service>();
            _container.RegisterMapping<IService, Service>();

            Assert.Same(_container.Resolve<Service>(), _container.Resolve<IService>());
        }

        [Fact]
        public void ConstructorWithMostResolvableArgumentsIsChosen()
        {
            var service = new Service();
            // With IService registered and IUnregistered not, the two-argument constructor cannot
            // be satisfied, so the one-argument one is expected to win over the parameterless one.
            _container.RegisterInstance<IService>(service);

            Assert.Same(service, _container.Resolve<Consumer>().Service);
        }

        [Fact]
        public void TrackedTransientsAreDisposedWithTheContainer()
        {
            _container.RegisterTransient<Disposable>();
            var first = _container.Resolve<Disposable>();
            var second = _container.Resolve<Disposable>();

            // Disposing the container is expected to dispose both transients it handed out.
            _container.Dispose();

            Assert.True(first.Disposed);
            Assert.True(second.Disposed);
        }

        [Fact]
        public void WeakInstanceStopsResolvingOnceCollected()
        {
            RegisterWeak();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.ThrowsAny<Exception>(() => _container.Resolve<Service>());
        }

        /// <summary>
        /// NoInlining keeps the new Service confined to this method's frame, so no local in the
        /// test still holds it when GC.Collect runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterWeak() => _container.RegisterWeakRefInstance(new Service());

        [Fact]
        public void UnresolvableTypesAndWrongRegistrationsThrow()
        {
            Assert.ThrowsAny<Exception>(() => _container.Resolve<IUnregistered>());
            // The non-generic overload has no compile-time constraint, and Service does not
            // implement IUnregistered, so the registration itself must throw.
            Assert.ThrowsAny<Exception>(() => _container.RegisterSingleton(typeof(IUnregistered), typeof(Service)));
        }
    }
}
