// Stand-in for Mono.Android's Android.Content.Context and Android.Content.Res.Resources (no Android
// workload here). A renderer is made with a Context and passes the view's Resources to BitmapDrawable.
namespace Android.Content
{
    /// <summary>
    /// The context a view is made in. Plain (not abstract, as on Android) so a host can make one.
    /// </summary>
    public class Context
    {
        public Res.Resources Resources { get; } = new Res.Resources();
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The context's resources; the renderers only hand them on.
    /// </summary>
    public class Resources
    {
    }
}
