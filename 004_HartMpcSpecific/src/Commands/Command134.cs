/*
 * Sends one requested mode byte and stores the first byte of the reply in ChartMode, which stays 0
 * until SetData succeeds.
 */
using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command134 : HartCommand
    {
        private readonly Byte _requestedChartMode;

        public Byte ChartMode { get; private set; }

        public Command134(Device device, Byte requestedChartMode) : base(134, device, "Write HART mode")
        {
            _requestedChartMode = requestedChartMode;
        }

        public override Byte[] GetData()
        {
            return new[] {_requestedChartMode};
        }

        public override Boolean SetData(Byte[] data)
        {
            // An empty reply returns false; only byte 0 of a longer one is read.
            if (data.Length < 1)
            {
                return false;
            }

            ChartMode = data[0];
            return true;
        }
    }
}
