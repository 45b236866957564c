/*
 * Reads the three-point table of one container. The constructor checks the container (0 to 6),
 * GetData sends only that number as one byte, and SetData fills Table from the reply.
 */
using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command136 : HartCommand
    {
        public Command136(Device device, Int32 container) : base(136, device, "Read linearyzation table")
        {
            if (container < 0 || container > 6)
            {
                throw new ArgumentException("Invalid container number");
            }

            Container = container;
            Table = new Point[3];
        }

        public Int32 Container { get; }

        public Point[] Table { get; }

        public override Byte[] GetData()
        {
            return new[] {(Byte) Container};
        }

        public override Boolean SetData(Byte[] data)
        {
            // The reply uses the write command's point layout, x then y in each 8-byte step; a
            // shorter reply leaves Table as it was.
            if (data.Length < 24)
            {
                return false;
            }

            for (var i = 0; i < 3; i++)
            {
                var ii = i*8;
                var x = GetFloatValue(data, ii);
                var y = GetFloatValue(data, ii + 4);
                Table[i] = new Point(x, y);
            }

            return true;
        }
    }
}
