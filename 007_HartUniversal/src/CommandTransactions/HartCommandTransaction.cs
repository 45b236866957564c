/*
 * Wraps one HartCommand in the base transaction flow: the frame built by a subclass is sent
 * unchanged, a new receive buffer of the configured size is supplied, and a successful parse
 * stores the reply in _rxFrame. GetCommandStatus and TryParseRxFrameData both read _rxFrame, so
 * they are only valid after TryParseRxFrame has returned true. The reply's data reaches the
 * command through SetData only when its command number and address match the request.
 */
using System.Linq;
using Hart.CommandTransaction;
using Hart.Frames;
using Hart.Universal.Statuses;

namespace Hart.Universal.CommandTransactions
{
    public abstract class HartCommandTransaction : CommandTransaction.CommandTransaction
    {
        private readonly Device _device;
        
        private readonly HartCommand _command;
        private readonly HartFrame _txFrame;
        private readonly int _rxBufSize;
        
        private HartFrame _rxFrame;

        protected HartCommandTransaction(IModem modem, HartFrame txFrame, HartCommand command, int rxBufSize = 256)
            : base(modem, command.Device, command.Description)
        {
            _device = command.Device;
            
            _command = command;
            _txFrame = txFrame;
            _rxBufSize = rxBufSize;
        }

        protected override byte[] GetTxFrame()
        {
            return _txFrame.Buffer;
        }

        protected override byte[] GetRxFrame()
        {
            // A fresh array on every call, so bytes from an earlier reply never stay in the
            // buffer.
            return new byte[_rxBufSize];
        }

        protected override bool TryParseRxFrame(byte[] frame, int received)
        {
            return HartFrame.TryParse(frame, received, out _rxFrame);
        }

        protected override ICommandStatus GetCommandStatus()
        {
            // The first response status byte is handed to the command to decode.
            return _command.GetCommandStatus(_rxFrame.ResponseStatus[0]);
        }

        protected override bool TryParseRxFrameData()
        {
            // The second status byte is stored on the device before the match check, so it is
            // updated even when the reply is then rejected.
            _device.FieldDeviceStatus = new FieldDeviceStatus(_rxFrame.ResponseStatus[1]);

            if (_rxFrame.Command == _txFrame.Command && 
                (_rxFrame.Address.SequenceEqual(_txFrame.Address) || IsBroadcast(_txFrame.Address)))
            {
                return _command.SetData(_rxFrame.Data);
            }

            return false;
        }

        private bool IsBroadcast(byte[] addr)
        {
            if (addr.Length == 0) return false;

            // Masking the top two bits drops the master and burst flags before testing for all
            // zeros; the transmit frame's address is left as it is.
            return (addr[0] & 0x3F) == 0 && addr.Skip(1).All(b => b == 0);
        }
    }
}
