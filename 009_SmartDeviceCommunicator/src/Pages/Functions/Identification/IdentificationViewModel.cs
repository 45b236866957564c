/*
 * Exposes an identification model to data binding, with each property reading or writing the model
 * directly and the model's two events turned into property-change notices. ModelChanged refreshes
 * every value property, read-only and editable alike, while ValidationChanged refreshes only the
 * matching Valid flags. Dispose detaches both handlers and should be called once the view model is
 * no longer in use, since the model's events otherwise keep a reference to this instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class IdentificationViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly IdentificationModel _model;

        public IdentificationViewModel(IdentificationModel model)
        {
            _model = model;
            // Subscribing here means the model holds a reference to this instance until Dispose
            // removes both handlers.
            _model.ModelChanged += ModelOnModelChanged;
            _model.ValidationChanged += ModelOnValidationChanged;
        }

        /// <summary>
        /// Raises notices for the seven Valid flags only, so a validation pass never makes the view
        /// reread any text.
        /// </summary>
        private void ModelOnValidationChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(AddressValid));
            OnPropertyChanged(nameof(FinalAssemblyNumberValid));
            OnPropertyChanged(nameof(SensorSerialNumberValid));
            OnPropertyChanged(nameof(NumberOfPreamblesValid));
            OnPropertyChanged(nameof(TagValid));
            OnPropertyChanged(nameof(DescriptorValid));
            OnPropertyChanged(nameof(MessageValid));
        }

        /// <summary>
        /// Lists every value property, including the editable ones, so a binding that just wrote a
        /// value is also told to reread it; the Valid flags are left to ModelOnValidationChanged.
        /// </summary>
        private void ModelOnModelChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(Manufacturer));
            OnPropertyChanged(nameof(DeviceType));
            OnPropertyChanged(nameof(DeviceId));
            OnPropertyChanged(nameof(SoftwareRevision));
            OnPropertyChanged(nameof(HardwareRevision));
            OnPropertyChanged(nameof(UniversalCommandRevision));
            OnPropertyChanged(nameof(TransmitterSpecRevision));
            OnPropertyChanged(nameof(Address));
            OnPropertyChanged(nameof(FinalAssemblyNumber));
            OnPropertyChanged(nameof(SensorSerialNumber));
            OnPropertyChanged(nameof(NumberOfPreambles));
            OnPropertyChanged(nameof(Tag));
            OnPropertyChanged(nameof(Descriptor));
            OnPropertyChanged(nameof(Message));
        }

        public string Manufacturer => _model.Manufacturer;
        public string DeviceType => _model.DeviceType;
        public string DeviceId => _model.DeviceId;
        public string SoftwareRevision => _model.SoftwareRevision;
        public string HardwareRevision => _model.HardwareRevision;
        public string UniversalCommandRevision => _model.UniversalCommandRevision;
        public string TransmitterSpecRevision => _model.TransmitterSpecRevision;

        /// <summary>
        /// Setters hand the text straight to the model and raise nothing here; the view only hears
        /// of a change when the model fires ModelChanged or ValidationChanged.
        /// </summary>
        public string Address
        {
            get => _model.Address;
            set => _model.Address = value;
        }

        public bool AddressValid => _model.AddressValid;

        public string FinalAssemblyNumber
        {
            get => _model.FinalAssemblyNumber;
            set => _model.FinalAssemblyNumber = value;
        }

        public bool FinalAssemblyNumberValid => _model.FinalAssemblyNumberValid;

        public string SensorSerialNumber
        {
            get => _model.SensorSerialNumber;
            set => _model.SensorSerialNumber = value;
        }

        public bool SensorSerialNumberValid => _model.SensorSerialNumberValid;

        /// <summary>
        /// Kept as a string like the other fields, so any number conversion or range check belongs
        /// to the model and shows up through NumberOfPreamblesValid.
        /// </summary>
        public string NumberOfPreambles
        {
            get => _model.NumberOfPreambles;
            set => _model.NumberOfPreambles = value;
        }

        public bool NumberOfPreamblesValid => _model.NumberOfPreamblesValid;

        public string Tag
        {
            get => _model.Tag;
            set => _model.Tag = value;
        }

        public bool TagValid => _model.TagValid;

        public string Descriptor
        {
            get => _model.Descriptor;
            set => _model.Descriptor = value;
        }

        public bool DescriptorValid => _model.DescriptorValid;

        public string Message
        {
            get => _model.Message;
            set => _model.Message = value;
        }

        public bool MessageValid => _model.MessageValid;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller in this class passes an explicit nameof, so the CallerMemberName default is
        /// never used; the null-conditional call skips raising when nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            _model.ModelChanged -= ModelOnModelChanged;
            _model.ValidationChanged -= ModelOnValidationChanged;
        }
    }
}
