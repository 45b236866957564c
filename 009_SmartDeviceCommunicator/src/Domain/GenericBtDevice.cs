/*
 * Bluetooth device record holding an address, a name and a signal strength in Rssi, all privately
 * set. The two-argument constructor chains to the three-argument one with Rssi 0.
 */
namespace SmartDeviceCommunicator.Domain
{
    public class GenericBtDevice
    {
        public string Address { get; private set; }
        public string Name { get; private set; }
        public int Rssi { get; private set; }

        public GenericBtDevice(string address, string name)
            : this(address, name, 0)
        {
        }

        public GenericBtDevice(string address, string name,int singalStrength)
        {
            Address = address;
            Name = name;
            Rssi = singalStrength;
        }


    }
}
