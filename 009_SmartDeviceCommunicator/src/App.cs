/*
 * Picks the app's root page, showing the main page directly once a stored flag records license
 * acceptance and otherwise an EULA page that is given the main page factory.
 */
using System;
using SmartDeviceCommunicator.Pages.SelectModem;
using Xamarin.Forms;
using SmartDeviceCommunicator.Pages;

namespace SmartDeviceCommunicator
{
    public class App : Application
    {
        internal const string LicenseAcceptedKey = "AmcLicenseAccepted";

        public App(Func<MainPage> mainPage)
        {
            // The root page of your application
            this.MainPage = this.CheckForAcceptLicense() ? new NavigationPage(mainPage()) : new NavigationPage(new EulaPage(mainPage));
        }

        private bool CheckForAcceptLicense()
        {
            if (!Current.Properties.ContainsKey(LicenseAcceptedKey))
            {
                return false;
            }

            var value = Current.Properties[LicenseAcceptedKey];
            // A stored value that is not a bool, such as the string "true", counts as not
            // accepted, the same as a missing key.
            return value is bool && (bool)value;
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
