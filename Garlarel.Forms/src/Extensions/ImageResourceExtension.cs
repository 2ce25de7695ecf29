/*
 * XAML markup extension that turns an embedded-resource name in Source into an ImageSource, loaded
 * from the assembly that defines this class.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlarel.Forms.Extensions {
	[ContentProperty("Source")]
	public class ImageResourceExtension : Xamarin.Forms.Xaml.IMarkupExtension {
		public string Source { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			// If Source is missing, the extension returns null instead of an image.
			if (Source == null)
				return null;

			return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
		}
	}
}
