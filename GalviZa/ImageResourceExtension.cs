/*
 * XAML markup extension that turns a resource name into an image loaded from this assembly's
 * embedded resources. SourceFor instead finds the resource by its file name.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
	[ContentProperty("Source")]
	class ImageResourceExtension : IMarkupExtension
	{
		public string Source { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			// A null Source gives null, so no image is produced.
			if (Source == null)
				return null;

			return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
		}

		public static ImageSource SourceFor(string filenameWithExtension)
		{
			// The match ignores case and takes the first name ending with the given file name.
			// First throws when no resource matches.
			return ImageSource.FromResource(typeof(ImageResourceExtension).GetTypeInfo().Assembly.GetManifestResourceNames().First(r => r.EndsWith(filenameWithExtension,StringComparison.OrdinalIgnoreCase)), typeof(ImageResourceExtension).GetTypeInfo().Assembly);
		}
	}
}
