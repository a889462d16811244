/*
 * Declares the container's calls for registering instances, weakly held instances, types,
 * transients, mappings and singletons, and for resolving by generic argument or by Type.
 */
using System;

namespace ObsaDex.DependencyInjection
{
    /// <summary>
    /// Registers types and instances, and resolves them with their dependencies injected.
    /// </summary>
    public interface IDependencyContainer
    {
        void RegisterInstance<T>(T instance);

        void RegisterWeakRefInstance<T>(T instance);

        T Resolve<T>();

        object Resolve(Type t);

        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        void RegisterTransient<T>();

        /// <summary>
        /// Unlike RegisterType, both sides must be reference types.
        /// </summary>
        void RegisterMapping<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingleton(Type from, Type t);

        void RegisterSingleton<T>();
    }
}
