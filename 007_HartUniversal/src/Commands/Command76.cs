/*
 * Reads the device lock state. A reply of at least one byte sets LockStatus by casting its first
 * byte, and the class keeps the base GetData.
 */
using Hart.Universal.Tables;

namespace Hart.Universal.Commands
{
    public class Command76 : HartCommand
    {
        public Command76(Device device)
            : base(76, device, "Read Lock Device State")
        {
        }

        public LockDeviceStatus LockStatus { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }
            
            LockStatus = (LockDeviceStatus) data[0];
            return true;
        }
    }
}
