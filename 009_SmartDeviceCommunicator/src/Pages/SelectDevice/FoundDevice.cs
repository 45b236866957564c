/*
 * Wraps a Hart.Universal Device for display in the device list. Manufacturer and type names are
 * resolved once in the constructor from the manufacturer id, device type and hardware revision,
 * while Tag is left for the caller to set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Hart.Universal;
using SmartDeviceCommunicator.Annotations;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public class FoundDevice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public FoundDevice(Device device)
        {
            Device = device;
            Manufacturer = ManufacturerNames.GetName(device.ManufacturerId);
            Type = DeviceTypeNames.GetName(device.ManufacturerId, device.DeviceType, device.HardwareRevisionLevel);
        }

        public Device Device { get; }

        public string Manufacturer { get; }

        public string Type { get; }

        /// <summary>
        /// Unlike the other properties, Tag can be set after construction.
        /// </summary>
        public string Tag { get; set; }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
