/*
 * Starts the Android host for the Xamarin.Forms app: it sets the tab and toolbar layouts, runs the
 * base activity setup, initialises Forms, then loads the App instance resolved from the Autofac
 * container.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Autofac;
using Application = Xamarin.Forms.Application;
using Android.Content;
using System.Net.Sockets;

namespace SmartDeviceCommunicator.Droid
{
    [Activity(Label = "BRASATRA MOBILE CONFIGURATOR AMC", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Forms must be initialised before LoadApplication receives the App.
            Xamarin.Forms.Forms.Init(this, bundle);

            LoadApplication(IoC.Container.Resolve<App>());
        }
    }
}
