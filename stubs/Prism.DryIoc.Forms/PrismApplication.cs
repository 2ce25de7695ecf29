// Stand-in for Prism.Forms with Prism.DryIoc.Forms (the MVVM framework the app is built on), which
// is not available from the package registry here. The application base sets up the container and
// the navigation service in the order the app relies on.
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// Lets a platform head register its own services before the app registers its types.
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// An application with a container and page navigation by name.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        /// <summary>
        /// The running application.
        /// </summary>
        public new static PrismApplicationBase Current => (PrismApplicationBase)Application.Current;

        /// <summary>
        /// Usable from RegisterTypes on: types registered so far can already be resolved.
        /// </summary>
        public IContainerProvider Container { get; }

        /// <summary>
        /// The navigation service of the application itself; it belongs to no page.
        /// </summary>
        protected INavigationService NavigationService { get; set; }

        /// <summary>
        /// Makes the container with the built-in services, lets the platform initializer (may be
        /// null) and then the app register, makes the navigation service and calls OnInitialized.
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            var container = new PrismContainer();
            Container = container;
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(PrismContainer), container);
            container.Register(typeof(INavigationService), typeof(PageNavigationService));
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            platformInitializer?.RegisterTypes(container);
            RegisterTypes(container);
            NavigationService = Container.Resolve<INavigationService>();
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.DryIoc
{
    /// <summary>
    /// The application base the app's XAML names as its root element.
    /// </summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer) : base(platformInitializer)
        {
        }
    }
}
