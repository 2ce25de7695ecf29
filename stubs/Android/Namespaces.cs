// Stand-in for the Mono.Android namespaces Android.Util, Android.OS and Java.Util: 002 imports them
// and uses nothing from them. A namespace only exists in an assembly through a type, hence one
// internal placeholder each.
namespace Android.Util
{
    internal static class Placeholder
    {
    }
}

namespace Android.OS
{
    internal static class Placeholder
    {
    }
}

namespace Java.Util
{
    internal static class Placeholder
    {
    }
}
