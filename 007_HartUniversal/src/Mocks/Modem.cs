/*
 * Stands in for a real modem. It parses an outgoing frame and finds the first stub whose short or
 * long address matches. It then writes that stub's reply into the receive buffer as a
 * slave-to-master frame of the same kind. Open and Close do nothing, and Active is always true.
 */
using Hart.CommandTransaction;
using Hart.Frames;
using Hart.Universal.Statuses;

namespace Hart.Universal.Mocks
{
    public class Modem : IModem
    {
        public Modem(params IDeviceStub[] deviceStubs)
        {
            _deviceStubs = deviceStubs;
        }

        public bool Active => true;

        public int SendFrame(byte[] txBuffer, byte[] rxBuffer)
        {
            HartFrame request;

            if(!HartFrame.TryParse(txBuffer, out request))
            {
                // A zero return means no reply, both for unparseable input and when no stub
                // matches.
                return 0;
            }

            foreach(var stub in _deviceStubs)
            {
                var device = stub.Device;
                // Short frames match on poll address. Long frames match on manufacturer, device
                // type and device id.
                var masterToSlaveShortFrame = request.Delimiter == HartFrame.MasterToSlaveShortFrame && new ShortAddress(request.Address[0], true).Equals(new ShortAddress(device.PollAddress, true));
                var masterToSlaveLongFrame = request.Delimiter == HartFrame.MasterToSlaveLongFrame && new LongAddress(request.Address).Equals(new LongAddress(device.ManufacturerId, device.DeviceType, device.DeviceId, true));
                byte frameType;

                if(masterToSlaveShortFrame)
                {
                    frameType = HartFrame.SlaveToMasterShortFrame;
                }
                else if(masterToSlaveLongFrame)
                {
                    frameType = HartFrame.SlaveToMasterLongFrame;
                }
                else
                {
                    continue;
                }

                var response = stub.ProcessFrame(request.Command, request.Data);
                // The command status comes first, then the low byte of the field device status. An
                // unsupported command still gets a reply, with empty data.
                var statuses = new[] {stub.CommandStatus, (byte)device.FieldDeviceStatus.Value};
                var responseData = response ?? new byte[0];
                var answer = new HartFrame(device.Preambles, frameType, request.Address, request.Command, statuses, responseData);

                
                // rxBuffer must be large enough for the whole frame, or CopyTo throws.
                answer.Buffer.CopyTo(rxBuffer, 0);
                return answer.Buffer.Length;
            }

            return 0;
        }

        public void Open()
        {
        }

        public void Close()
        {
        }


        private readonly IDeviceStub[] _deviceStubs;
    }
}
