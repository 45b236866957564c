/*
 * Writes a three-point table into one of the containers 0 to 6. The constructor checks the
 * container and keeps six coordinates, and GetData packs them with the container number. SetData
 * reads three points back from the reply into Table, which is allocated once in the constructor.
 */
using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command135 : HartCommand
    {
        private readonly Single _x0;
        private readonly Single _y0;
        private readonly Single _x1;
        private readonly Single _y1;
        private readonly Single _x2;
        private readonly Single _y2;


        /// <summary>
        /// This overload reads points[0] to points[2], so the array needs at least three elements;
        /// any further ones are ignored.
        /// </summary>
        public Command135(Device device, Int32 container, Point[] points) :
            this(device, container, points[0].X, points[0].Y, points[1].X, points[1].Y, points[2].X, points[2].Y)
        {
        }

        public Command135(Device device, Int32 container, Single x0, Single y0, Single x1, Single y1, Single x2,
            Single y2)
            : base(135, device, "Write linearyzation table")
        {
            // The array overload reaches this check only after reading its points, so both paths
            // share it; a container of 7 or -1 throws ArgumentException.
            if (container < 0 || container > 6)
            {
                throw new ArgumentException("Invalid container number");
            }

            Container = container;
            _x0 = x0;
            _y0 = y0;
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
            Table = new Point[3];
        }

        public Int32 Container { get; }

        public Point[] Table { get; }

        public override Byte[] GetData()
        {
            // Six floats at offsets 0, 4, 8, 12, 16 and 20 fill bytes 0 to 23, and the container
            // number goes last in byte 24; the range check keeps the byte cast exact.
            var result = new Byte[25];

            SetFloatValue(_x0, result, 0);
            SetFloatValue(_y0, result, 4);
            SetFloatValue(_x1, result, 8);
            SetFloatValue(_y1, result, 12);
            SetFloatValue(_x2, result, 16);
            SetFloatValue(_y2, result, 20);
            result[24] = (Byte) Container;
            return result;
        }

        public override Boolean SetData(Byte[] data)
        {
            if (data.Length < 24)
            {
                return false;
            }

            // Each point takes 8 bytes, for example x at 16 and y at 20 when i is 2; a byte 24 in
            // the reply is not read.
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
