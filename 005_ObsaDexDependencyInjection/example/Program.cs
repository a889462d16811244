/*
 * Exercises IDependencyContainer through the DryIoc adapter and prints what each kind of
 * registration resolves to. It registers singletons, a mapping, a transient and an instance, then
 * compares pairs of resolves by reference. It resolves an unregistered Greeter, re-registers
 * IClock twice, and checks whether a weakly held instance survives garbage collection. Leaving the
 * using block disposes the container.
 */
using System;
using ObsaDex.DependencyInjection;
using ObsaDex.DependencyInjection.DryIoc;

namespace DependencyInjectionExample
{
    public interface IClock { DateTime Now { get; } }

    public interface ISettings { string Name { get; } }

    public class SystemClock : IClock { public DateTime Now => DateTime.Now; }

    public class FixedClock : IClock { public DateTime Now => new DateTime(2000, 1, 1); }

    public class Settings : ISettings { public string Name => "settings"; }

    public class Logger : IDisposable
    {
        /// <summary>
        /// The printed line shows whether the container disposes the Logger instances it created.
        /// </summary>
        public void Dispose() => Console.WriteLine("  a Logger was disposed with the container");
    }

    public class Greeter
    {
        public Greeter() { }
        /// <summary>
        /// If the parameterless constructor were picked instead, Clock would be null, and the line
        /// printing greeter.Clock would throw.
        /// </summary>
        public Greeter(IClock clock, ISettings settings, Logger logger) { Clock = clock; Settings = settings; Logger = logger; }
        public IClock Clock { get; }
        public ISettings Settings { get; }
        public Logger Logger { get; }
    }

    public static class Program
    {
        public static void Main()
        {
            using (var adapter = new DryIocContainerAdapter())
            {
                IDependencyContainer container = adapter;
                container.RegisterSingleton<SystemClock>();
                // SystemClock is registered as a singleton first, so the reference comparison that
                // follows checks whether IClock resolves to that same shared instance.
                container.RegisterMapping<IClock, SystemClock>();
                container.RegisterSingleton(typeof(ISettings), typeof(Settings));
                container.RegisterTransient<Logger>();
                container.RegisterInstance("a registered instance");

                Console.WriteLine($"ISettings singleton, same instance twice: {ReferenceEquals(container.Resolve<ISettings>(), container.Resolve<ISettings>())}");
                Console.WriteLine($"Logger transient, same instance twice: {ReferenceEquals(container.Resolve<Logger>(), container.Resolve<Logger>())}");
                Console.WriteLine($"IClock mapped to the SystemClock singleton: {ReferenceEquals(container.Resolve<IClock>(), container.Resolve<SystemClock>())}");
                Console.WriteLine($"string: {container.Resolve<string>()}");

                var greeter = container.Resolve<Greeter>();
                Console.WriteLine($"unregistered Greeter got {greeter.Clock.GetType().Name}, {greeter.Settings.Name} and a {greeter.Logger.GetType().Name}");

                // This replaces the IClock mapping. The printed comparison shows whether each
                // resolve now gives a new FixedClock.
                container.RegisterType<IClock, FixedClock>();
                Console.WriteLine($"IClock after RegisterType<IClock, FixedClock>: {container.Resolve(typeof(IClock)).GetType().Name}, new each time: {!ReferenceEquals(container.Resolve<IClock>(), container.Resolve<IClock>())}");
                container.RegisterSingleton<IClock, SystemClock>();
                Console.WriteLine($"IClock after RegisterSingleton<IClock, SystemClock>: {container.Resolve<IClock>().GetType().Name}");

                // The Settings instance is only weakly held after this call, so the collection
                // that follows may reclaim it. Resolve then either succeeds or throws, and the
                // exception message is printed.
                RegisterWeak(container);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try
                {
                    container.Resolve<Settings>();
                    Console.WriteLine("weakly registered Settings still resolves");
                }
                catch (Exception e)
                {
                    Console.WriteLine($"weakly registered Settings after collection: {e.Message}");
                }

                // This is printed before the using block ends, so any disposal messages appear
                // after it.
                Console.WriteLine("Disposing the container:");
            }
        }

        /// <summary>
        /// NoInlining keeps the new Settings out of Main's frame, so no local reference stops the
        /// collection from reclaiming it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void RegisterWeak(IDependencyContainer container) => container.RegisterWeakRefInstance(new Settings());
    }
}
