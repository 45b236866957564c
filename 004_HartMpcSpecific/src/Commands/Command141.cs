/*
 * Sends four configuration bytes and stores the four bytes of the reply in the matching
 * properties, which stay 0 until SetData succeeds.
 */
using System;
using Hart.Universal.Extensions;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command141 : HartCommand
    {
        private readonly Byte _aifb0;
        private readonly Byte _aifb1;
        private readonly Byte _filtration;
        private readonly Byte _alarms;

        public Command141(Device device, Byte alarms, Byte filtration, Byte aifb0, Byte aifb1) : base(141, device,
            "Write analog input function block configuration")
        {
            _alarms = alarms;
            _filtration = filtration;
            _aifb0 = aifb0;
            _aifb1 = aifb1;
        }

        public Byte Aifb0 { get; private set; }

        public Byte Aifb1 { get; private set; }

        public Byte Filtration { get; private set; }

        public Byte Alarms { get; private set; }

        public override Byte[] GetData()
        {
            // The wire order is aifb0, aifb1, filtration, alarms, not the constructor's parameter
            // order (alarms, filtration, aifb0, aifb1), so arguments must be passed in the
            // declared order.
            return new[] {_aifb0, _aifb1, _filtration, _alarms};
        }

        public override Boolean SetData(Byte[] data)
        {
            if (data.Length < 4)
            {
                return false;
            }

            // The reply is read in the same byte order in which the request is packed.
            Aifb0 = data[0];
            Aifb1 = data[1];
            Filtration = data[2];
            Alarms = data[3];
            return true;
        }
    }
}
