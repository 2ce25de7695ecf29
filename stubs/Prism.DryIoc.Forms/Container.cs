// Stand-in for Prism's container abstraction over DryIoc (Prism.Ioc, Prism.DryIoc.Forms), which is
// not available from the package registry here: a small container that builds types through their
// constructors and keeps the page names registered for navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// Where services and pages are registered. A second registration of a type replaces the first.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>
        /// Each resolve builds a new <paramref name="to"/>.
        /// </summary>
        void Register(Type from, Type to);

        /// <summary>
        /// The first resolve builds <paramref name="to"/>; later ones return that instance.
        /// </summary>
        void RegisterSingleton(Type from, Type to);

        void RegisterInstance(Type from, object instance);

        /// <summary>
        /// Registers a page under a name; <paramref name="viewModel"/> (may be null) becomes the
        /// BindingContext of each page made by that name.
        /// </summary>
        void RegisterForNavigation(Type view, Type viewModel, string name);
    }

    /// <summary>
    /// Gives out registered services and builds other concrete types.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public static class IContainerRegistryExtensions
    {
        public static void RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        /// <summary>
        /// Registers a page without a view model under its type name.
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry registry) where TView : Page
        {
            registry.RegisterForNavigation(typeof(TView), null, typeof(TView).Name);
        }

        /// <summary>
        /// Registers a page and its view model under the page's type name.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry) where TView : Page
        {
            registry.RegisterForNavigation(typeof(TView), typeof(TViewModel), typeof(TView).Name);
        }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }
    }

    /// <summary>
    /// The container. Constructor arguments are resolved through it, using the public
    /// constructor with the most parameters that can all be resolved.
    /// </summary>
    public class PrismContainer : IContainerRegistry, IContainerProvider
    {
        private class Registration
        {
            public Type To;
            public bool Singleton;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();
        private readonly Dictionary<string, (Type View, Type ViewModel)> pages = new Dictionary<string, (Type View, Type ViewModel)>();

        public void Register(Type from, Type to)
        {
            registrations[from] = new Registration { To = to };
        }

        public void RegisterSingleton(Type from, Type to)
        {
            registrations[from] = new Registration { To = to, Singleton = true };
        }

        public void RegisterInstance(Type from, object instance)
        {
            registrations[from] = new Registration { Singleton = true, Instance = instance };
        }

        public void RegisterForNavigation(Type view, Type viewModel, string name)
        {
            pages[name] = (view, viewModel);
        }

        /// <summary>
        /// The page type and view model type (may be null) registered under a name.
        /// </summary>
        public (Type View, Type ViewModel) GetPage(string name)
        {
            if (!pages.TryGetValue(name, out var page))
            {
                throw new InvalidOperationException($"No page is registered for navigation as '{name}'.");
            }
            return page;
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null);
        }

        /// <summary>
        /// Like Resolve(Type), but <paramref name="given"/> fills every constructor parameter of
        /// its type on the way, except in singletons (a page's own navigation service goes to its
        /// view model only).
        /// </summary>
        public object Resolve(Type type, object given)
        {
            if (given != null && type.IsInstanceOfType(given))
            {
                return given;
            }
            if (!registrations.TryGetValue(type, out var registration))
            {
                return Build(type, given);
            }
            if (!registration.Singleton)
            {
                return Build(registration.To, given);
            }
            return registration.Instance ?? (registration.Instance = Build(registration.To, null));
        }

        private object Build(Type type, object given)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType, given)));
            if (type.IsAbstract || constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} is not registered and cannot be built.");
            }
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, given)).ToArray();
            return constructor.Invoke(arguments);
        }

        private bool CanResolve(Type type, object given)
        {
            return registrations.ContainsKey(type)
                || (given != null && type.IsInstanceOfType(given))
                || (type.IsClass && !type.IsAbstract && type != typeof(string));
        }
    }
}
