/*
 * Shortcut for BindableProperty.Create that takes the property type from T and registers
 * BindableObject as the declaring type. Binding mode defaults to TwoWay and the default value to
 * default(T).
 */
using Xamarin.Forms;

namespace SolroNo.Helpers
{
    public static class BindableHelper
    {
        public static BindableProperty CreateProperty<T>(string propertyName, T defaultValue = default(T), BindingMode mode = BindingMode.TwoWay, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null)
        {
            return BindableProperty.Create(propertyName, typeof(T), typeof(BindableObject), defaultValue, mode, propertyChanged: propertyChanged);
        }
    }
}
