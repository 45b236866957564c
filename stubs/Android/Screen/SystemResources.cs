// Stands in for Xamarin.Forms' Android system resources (ISystemResourcesProvider): the device
// styles (Device.Styles) with Android's text sizes.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn.Screen
{
	public class SystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var services = new ConsolePlatformServices();
			var resources = new ResourceDictionary();
			// Each style here sets only a fixed font size taken from GetNamedSize, unlike Android,
			// which builds these styles from the theme's text appearances.
			resources[Device.Styles.TitleStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Title, typeof(Label), false));
			resources[Device.Styles.SubtitleStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Subtitle, typeof(Label), false));
			resources[Device.Styles.BodyStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Body, typeof(Label), false));
			resources[Device.Styles.CaptionStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Caption, typeof(Label), false));
			resources[Device.Styles.ListItemTextStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Medium, typeof(Label), false));
			resources[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(services.GetNamedSize(NamedSize.Small, typeof(Label), false));
			return resources;
		}

		static Style TextStyle(double fontSize)
		{
			return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
		}
	}
}
