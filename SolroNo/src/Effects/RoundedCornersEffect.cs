/*
 * Attached CornerRadius property that adds or removes a RoundedCornersEffect on a view as the
 * value changes. A positive radius attaches one effect if none is present, and 0 detaches it. The
 * effect itself is resolved through the effect id passed to the base constructor.
 */
using System.Linq;
using Xamarin.Forms;

namespace SolroNo.Effects
{
    public class RoundedCornersEffect : RoutingEffect
    {
        /// <summary>
        /// The default of 0 means a view with no value set carries no effect.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius",
                                                                            typeof(int),
                                                                            typeof(RoundedCornersEffect),
                                                                            0,
                                                                            propertyChanged: OnCornerRadiusChanged);

        public RoundedCornersEffect() : base("SolroNo.Effects.RoundedCornersEffect")
        {
        }

        public static int GetCornerRadius(BindableObject view)
        {
            return (int)view.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(BindableObject view, int value)
        {
            view.SetValue(CornerRadiusProperty, value);
        }

        private static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            View customView = bindable as View;
            // Only View instances get an effect; any other bindable is ignored.
            if (customView == null)
                return;

            int cornerRadius = (int)newValue;
            RoundedCornersEffect cornersEffect = customView.Effects.OfType<RoundedCornersEffect>().FirstOrDefault();

            // Checking for an existing effect stops a change such as 5 to 10 from adding a second
            // effect. A negative radius matches neither branch, so the effect list stays as it
            // was.
            if (cornerRadius > 0 && cornersEffect == null)
            {

                customView.Effects.Add(new RoundedCornersEffect());
            }

            if (cornerRadius == 0 && cornersEffect != null)
            {
                customView.Effects.Remove(cornersEffect);
            }
        }
    }
}
