// Stand-in for the Prism namespaces Prism.AppModel and Prism.Logging: the app imports them and uses
// nothing from them. A namespace only exists in an assembly through a type, hence one internal
// placeholder each.
namespace Prism.AppModel
{
    internal static class Placeholder
    {
    }
}

namespace Prism.Logging
{
    internal static class Placeholder
    {
    }
}
