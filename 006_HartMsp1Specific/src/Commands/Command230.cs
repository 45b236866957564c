/*
 * Command 230 decodes the reply as UTF-8 text into CpuFirmwareRevision. It requires at least 16
 * bytes, but then decodes every byte of the reply, not only the first 16.
 */
using System.Text;
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command230 : HartCommand
    {
        private readonly Device _device;

        public Command230(Device device) : base(230, device, "Read firmware revisions")
        {
            _device = device;
        }

        public string CpuFirmwareRevision { get; private set; }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 16)
            {
                CpuFirmwareRevision = new UTF8Encoding().GetString(data,0, data.Length);

                return true;
            }

            return false;
        }
    }
}
