using System;
using System.IO;
using System.Threading;
using Android.Bluetooth;
using Android.Util;
using Hart.Frames;
using Java.Util;
using SmartDeviceCommunicator.Domain;
using Xamarin.Forms;

[assembly: Dependency(typeof(SmartDeviceCommunicator.Droid.Services.BluetoothConnectionService))]

namespace SmartDeviceCommunicator.Droid.Services
{
    /// <summary>
    /// The HART modem over a Bluetooth serial (RFCOMM) link. Connect blocks, so it is called off
    /// the UI thread; StateChange reports STATE_CONNECTING and then STATE_CONNECTED or STATE_NONE.
    /// A reader thread collects what the modem sends. SendFrame writes one request and gathers its
    /// reply: a HART frame until it parses, a text reply until the modem falls silent, nothing when
    /// the receive buffer is empty. A link found down throws WriteException, which the app answers
    /// by offering to reconnect.
    /// </summary>
    public class BluetoothConnectionService : IBluetoothConnection
    {
        private const string Tag = "BluetoothConnection";

        /// <summary>
        /// The serial port profile the modem offers.
        /// </summary>
        private static readonly UUID SerialPortUuid = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// How long the first byte of a reply may take, and the silence that ends a text reply.
        /// </summary>
        private const int ReplyTimeoutMs = 700;
        private const int InterByteTimeoutMs = 50;

        private readonly object _connectLock = new object();
        private readonly object _rxLock = new object();
        private readonly MemoryStream _received = new MemoryStream();

        private BluetoothSocket _socket;
        private Stream _output;
        private ConnectionState _state = ConnectionState.STATE_NONE;

        public string Address { get; private set; }

        public bool Active => _state == ConnectionState.STATE_CONNECTED;

        public event EventHandler<GenricEventArgs<ConnectionState>> StateChange;

        public void Connect(string address)
        {
            lock (_connectLock)
            {
                // An earlier link goes down quietly: the states reported are those of this one.
                Disconnect();
                SetState(ConnectionState.STATE_CONNECTING);

                BluetoothSocket socket = null;
                try
                {
                    var adapter = BluetoothAdapter.DefaultAdapter;
                    // A running discovery slows the connection down.
                    adapter.CancelDiscovery();

                    socket = adapter.GetRemoteDevice(address).CreateRfcommSocketToServiceRecord(SerialPortUuid);
                    socket.Connect();
                }
                catch (Exception e)
                {
                    Log.Error(Tag, "Connecting to " + address + " failed: " + e.Message);
                    socket?.Close();
                    SetState(ConnectionState.STATE_NONE);
                    return;
                }

                lock (_rxLock)
                {
                    ClearReceived();
                    _socket = socket;
                    _output = socket.OutputStream;
                }
                Address = address;

                var input = socket.InputStream;
                new Thread(() => ReadLoop(socket, input)) { IsBackground = true, Name = "Bluetooth reader" }.Start();

                SetState(ConnectionState.STATE_CONNECTED);
            }
        }

        public void Stop()
        {
            if (Disconnect())
                SetState(ConnectionState.STATE_NONE);
        }

        private bool Disconnect()
        {
            BluetoothSocket socket;
            lock (_rxLock)
            {
                socket = _socket;
                _socket = null;
                _output = null;
                _state = ConnectionState.STATE_NONE;
                Monitor.PulseAll(_rxLock);
            }

            socket?.Close();
            return socket != null;
        }

        /// <summary>
        /// Starts a transaction: whatever came after an earlier reply was complete is dropped.
        /// The link itself stays up between frames.
        /// </summary>
        public void Open()
        {
            lock (_rxLock)
                ClearReceived();
        }

        /// <summary>
        /// Ends a transaction; the link stays up for the next one.
        /// </summary>
        public void Close()
        {
        }

        public int SendFrame(byte[] txBuffer, byte[] rxBuffer)
        {
            Stream output;
            BluetoothSocket socket;
            lock (_rxLock)
            {
                output = _output;
                socket = _socket;
                ClearReceived();
            }

            if (output == null)
                throw new WriteException("The modem is not connected.");

            try
            {
                output.Write(txBuffer, 0, txBuffer.Length);
                output.Flush();
            }
            catch (IOException e)
            {
                ConnectionLost(socket, e);
                throw new WriteException("The connection to the modem was lost.", e);
            }

            if (rxBuffer.Length == 0)
                return 0;

            var isHartFrame = txBuffer.Length > 0 && txBuffer[0] == 0xFF;
            var received = 0;
            var deadline = DateTime.UtcNow.AddMilliseconds(ReplyTimeoutMs);

            lock (_rxLock)
            {
                while (true)
                {
                    if (_socket != socket)
                        throw new WriteException("The connection to the modem was lost.");

                    if (_received.Length > received)
                    {
                        var bytes = _received.ToArray();
                        received = Math.Min(bytes.Length, rxBuffer.Length);
                        Array.Copy(bytes, rxBuffer, received);

                        HartFrame frame;
                        if (received == rxBuffer.Length || (isHartFrame && HartFrame.TryParse(rxBuffer, received, out frame)))
                            break;

                        // A text reply ends when the modem has been silent a moment.
                        deadline = isHartFrame ? deadline : DateTime.UtcNow.AddMilliseconds(InterByteTimeoutMs);
                    }

                    var wait = deadline - DateTime.UtcNow;
                    if (wait <= TimeSpan.Zero)
                        break;
                    Monitor.Wait(_rxLock, wait);
                }
            }

            return received;
        }

        private void ReadLoop(BluetoothSocket socket, Stream input)
        {
            var buffer = new byte[256];
            try
            {
                while (true)
                {
                    var count = input.Read(buffer, 0, buffer.Length);
                    if (count <= 0)
                        throw new IOException("End of stream");

                    lock (_rxLock)
                    {
                        _received.Write(buffer, 0, count);
                        Monitor.PulseAll(_rxLock);
                    }
                }
            }
            catch (IOException e)
            {
                ConnectionLost(socket, e);
            }
        }

        /// <summary>
        /// The link of this socket went down (unless it was already replaced or stopped).
        /// </summary>
        private void ConnectionLost(BluetoothSocket socket, Exception e)
        {
            lock (_rxLock)
            {
                if (_socket != socket || socket == null)
                    return;
                _socket = null;
                _output = null;
                // Not active from here on; StateChange follows.
                _state = ConnectionState.STATE_NONE;
                Monitor.PulseAll(_rxLock);
            }

            Log.Error(Tag, "Connection lost: " + e.Message);
            socket.Close();
            SetState(ConnectionState.STATE_NONE);
        }

        private void ClearReceived()
        {
            _received.SetLength(0);
            _received.Position = 0;
        }

        private void SetState(ConnectionState state)
        {
            _state = state;
            StateChange?.Invoke(this, new GenricEventArgs<ConnectionState>(state));
        }
    }
}
