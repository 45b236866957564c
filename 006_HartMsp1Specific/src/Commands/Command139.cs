/*
 * Command 139 writes the Dv0Sub setting as one request byte, and SetData reads the one-byte echo
 * back into Dv0Sub.
 */
using Hart.Universal;

namespace Hart.Msp1Specific.Commands
{
    public class Command139 : HartCommand
    {
        private readonly Dv0Sub _sub;

        public Command139(Universal.Device device, Dv0Sub sub)
            : base(139, device, "Write Differential Pressure Variable Configuration")
        {
            _sub = sub;
        }

        public Dv0Sub Dv0Sub { get; private set; }

        public override byte[] GetData()
        {
            // Dv0Sub is int-backed, so the cast keeps only the low byte; both defined values fit
            // in it.
            return new[] { (byte)_sub };
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }

            Dv0Sub = (Dv0Sub)data[0];

            return true;
        }
    }
}
