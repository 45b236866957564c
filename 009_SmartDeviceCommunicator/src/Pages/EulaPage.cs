/*
 * The licence page shown at start until the licence is accepted. Accept stores a bool true under
 * App.LicenseAcceptedKey, saves the properties and shows the main page built by the factory;
 * Exit stores nothing and closes the application.
 */
using System;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.SelectModem;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages
{
    public class EulaPage : ContentPage
    {
        public EulaPage(Func<MainPage> mainPage)
        {
            Title = AppResources.GeneralConditionsOfALicenseAgreement;

            var acceptButton = new Button { Text = AppResources.Accept };
            acceptButton.Clicked += async (sender, args) =>
            {
                Application.Current.Properties[App.LicenseAcceptedKey] = true;
                await Application.Current.SavePropertiesAsync();
                Application.Current.MainPage = new NavigationPage(mainPage());
            };

            var exitButton = new Button { Text = AppResources.Exit };
            exitButton.Clicked += (sender, args) => DependencyService.Get<ICloseApplication>().CloseApplication();

            Content = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    new Label { Text = AppResources.LicenseAgreementText },
                    acceptButton,
                    exitButton
                }
            };
        }
    }
}
