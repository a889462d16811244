// Stands in for DryIoc (not served): the container rules, reuses and registration options that
// DryIocContainerAdapter sets.
using System;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    /// <summary>How long a resolved instance is kept.</summary>
    public sealed class Reuse
    {
        /// <summary>One instance per registration, disposed with the container.</summary>
        public static readonly Reuse Singleton = new Reuse();

        /// <summary>A new instance per resolve.</summary>
        public static readonly Reuse Transient = new Reuse();

        private Reuse()
        {
        }
    }

    /// <summary>What a registration does when its service type is registered already.</summary>
    public enum IfAlreadyRegistered
    {
        Throw,
        Replace
    }

    /// <summary>Options of one registration.</summary>
    public sealed class Setup
    {
        public bool WeaklyReferenced { get; private set; }

        public static Setup With(bool weaklyReferenced = false)
        {
            return new Setup { WeaklyReferenced = weaklyReferenced };
        }
    }

    /// <summary>Picks the constructor to create a type with, given what the container can resolve.</summary>
    public delegate ConstructorInfo FactoryMethodSelector(Type type, Func<Type, bool> canResolve);

    public static class FactoryMethod
    {
        /// <summary>The public constructor with the most arguments that the container can all resolve.</summary>
        public static readonly FactoryMethodSelector ConstructorWithResolvableArguments = (type, canResolve) =>
            type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => canResolve(p.ParameterType)));
    }

    /// <summary>The rules a container is built with. Each With... returns a changed copy.</summary>
    public sealed class Rules
    {
        public static readonly Rules Default = new Rules();

        public Reuse DefaultReuse { get; private set; } = Reuse.Transient;

        public bool TrackingDisposableTransients { get; private set; }

        /// <summary>Null: the type's only public constructor.</summary>
        public FactoryMethodSelector FactoryMethod { get; private set; }

        /// <summary>Null: unregistered concrete types are not resolved.</summary>
        public Reuse ConcreteTypeDynamicReuse { get; private set; }

        public Func<Type, bool> ConcreteTypeCondition { get; private set; }

        public IfAlreadyRegistered DefaultIfAlreadyRegistered { get; private set; } = IfAlreadyRegistered.Throw;

        public Rules WithDefaultReuse(Reuse reuse) => Change(r => r.DefaultReuse = reuse);

        public Rules WithTrackingDisposableTransients() => Change(r => r.TrackingDisposableTransients = true);

        public Rules With(FactoryMethodSelector factoryMethod) => Change(r => r.FactoryMethod = factoryMethod);

        /// <summary>Resolves a concrete type that has no registration, when condition is null or true for it.</summary>
        public Rules WithConcreteTypeDynamicRegistrations(Func<Type, bool> condition, Reuse reuse) =>
            Change(r =>
            {
                r.ConcreteTypeCondition = condition;
                r.ConcreteTypeDynamicReuse = reuse ?? DefaultReuse;
            });

        public Rules WithDefaultIfAlreadyRegistered(IfAlreadyRegistered ifAlreadyRegistered) =>
            Change(r => r.DefaultIfAlreadyRegistered = ifAlreadyRegistered);

        private Rules Change(Action<Rules> change)
        {
            var copy = (Rules)MemberwiseClone();
            change(copy);
            return copy;
        }
    }

    /// <summary>Thrown for a registration or resolution the container can't do.</summary>
    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message) : base(message)
        {
        }
    }
}
