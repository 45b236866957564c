/*
 * Code-behind for the identification view. The constructor that takes a model builds the XAML
 * first, then binds both table sections to that view model.
 */
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public partial class IdentificationView : ContentView
    {
        public IdentificationView()
        {
            InitializeComponent();
        }

        public IdentificationView(IdentificationViewModel model) : this()
        {
            TransmitterInformationTableSection.BindingContext = model;
            BasicSettingsTableSection.BindingContext = model;
        }
    }
}
