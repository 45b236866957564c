/*
 * Immutable record of a Bluetooth device's name and address, both set once by the constructor.
 */
namespace SmartDeviceCommunicator.Domain
{
    public class BtDevice
    {
        public BtDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; }

        public string Address { get; }
    }
}
