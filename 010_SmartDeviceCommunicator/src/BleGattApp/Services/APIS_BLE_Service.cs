/*
 * Wraps Plugin.BLE to find one peripheral, connect to it and exchange bytes over a single GATT
 * characteristic. A scan method, by name or by address, must run first because it stores the
 * connected device in _device. InitializeGattAsync then looks up the service and characteristic on
 * that device, uses the same characteristic for writes and notifications, and starts updates.
 * Incoming notification values are raised through DataReceived, while the write methods send text,
 * raw bytes or chunked data to the stored characteristic. Each scan clears _device first, so a
 * scan with no match leaves no device set.
 */
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace BleGattApp.Services
{
    public class APIS_BLE_Service
    {
        private readonly IAdapter _adapter;
        private readonly IBluetoothLE _ble;
        /// <summary>
        /// InitializeGattAsync sets _writeChar and _notifyChar together to the same characteristic,
        /// and the write methods throw while _writeChar is still null.
        /// </summary>
        private IDevice _device;
        private ICharacteristic _writeChar;
        private ICharacteristic _notifyChar;

        /// <summary>
        /// Raised with the raw value of every update on the characteristic set up by
        /// InitializeGattAsync.
        /// </summary>
        public event EventHandler<byte[]> DataReceived;

        public APIS_BLE_Service()
        {
            _ble = CrossBluetoothLE.Current;
            _adapter = CrossBluetoothLE.Current.Adapter;
        }

        public async Task ScanAndConnectAsync(string deviceName)
        {
            if (!_ble.IsOn)
                throw new Exception("Bluetooth is turned off.");

            // The scan ends after 10000 ms unless a match stops it earlier; in either case
            // StartScanningForDevicesAsync returns, and _device then decides success.
            _adapter.ScanTimeout = 10000;
            _adapter.ScanMode = ScanMode.LowLatency;
            _device = null;

            // The handler is added for this scan only and removed once the scan ends.
            EventHandler<DeviceEventArgs> onDiscovered = (s, a) =>
            {
                // The match is a case-insensitive substring test, so a deviceName of "apis"
                // matches "APIS-123"; devices without a name are skipped.
                if (a.Device.Name != null && a.Device.Name.Contains(deviceName, StringComparison.OrdinalIgnoreCase))
                {
                    _device = a.Device;
                    _adapter.StopScanningForDevicesAsync();
                }
            };

            _adapter.DeviceDiscovered += onDiscovered;
            try
            {
                await _adapter.StartScanningForDevicesAsync();
            }
            finally
            {
                _adapter.DeviceDiscovered -= onDiscovered;
            }

            // A null _device here means no discovered device matched before the scan ended.
            if (_device == null)
                throw new Exception($"Device '{deviceName}' not found.");

            await _adapter.ConnectToDeviceAsync(_device);
            if (_device is not null)
            {
                // Asks for a 247-byte MTU and logs the value that the request returns.
                int requestedMtu = await _device.RequestMtuAsync(247);
                Console.WriteLine("Ustawione MTU: " + requestedMtu);
            }
            else
            {
                Console.WriteLine("Ustawione MTU: NULL");
            }
        }

        public async Task ScanAndConnectAsyncByAddress(string deviceAddress)
        {
            if (!_ble.IsOn)
                throw new Exception("Bluetooth is turned off.");

            _adapter.ScanTimeout = 10000;
            _adapter.ScanMode = ScanMode.LowLatency;
            _device = null;

            EventHandler<DeviceEventArgs> onDiscovered = async (s, a) =>
            {
                string fullId = a.Device.Id.ToString();
                // Takes the last 12 characters of the device Id string, which is the final group
                // of a Guid string.
                string extractedMac = fullId.Substring(fullId.Length - 12); // 12 ostatnich znaków = MAC
                // An address of "AA:BB:CC:11:22:33" becomes "aabbcc112233". Because EndsWith is
                // used, a shorter suffix such as "11:22:33" also matches.
                string cleanAddress = deviceAddress.Replace(":", "").ToLower();

                if (extractedMac.EndsWith(cleanAddress))
                {
                    _device = a.Device;
                    await _adapter.StopScanningForDevicesAsync();
                }
            };

            _adapter.DeviceDiscovered += onDiscovered;
            try
            {
                await _adapter.StartScanningForDevicesAsync();
            }
            finally
            {
                _adapter.DeviceDiscovered -= onDiscovered;
            }

            if (_device == null)
                throw new Exception($"Device with address '{deviceAddress}' not found.");

            await _adapter.ConnectToDeviceAsync(_device);
            if (_device is not null)
            {
                int requestedMtu = await _device.RequestMtuAsync(247);
                Console.WriteLine("Ustawione MTU: " + requestedMtu);
            }
            else
            {
                Console.WriteLine("Ustawione MTU: NULL");
            }
        }

        public async Task InitializeGattAsync(Guid serviceUuid, Guid characteristicUuid)
        {
            var service = await _device.GetServiceAsync(serviceUuid);
            if (service == null)
                throw new Exception("Service not found.");

            var characteristic = await service.GetCharacteristicAsync(characteristicUuid);
            if (characteristic == null)
                throw new Exception("Characteristic not found.");

            // Detaches the handler from a previously initialised characteristic, so repeated calls
            // don't leave an old one still raising DataReceived.
            if (_notifyChar != null)
                _notifyChar.ValueUpdated -= OnNotifyValueUpdated;
            _writeChar = characteristic;
            _notifyChar = characteristic;

            // The handler is attached before updates start so the first notification is not lost;
            // any earlier attachment is removed first, so it is attached only once.
            _notifyChar.ValueUpdated -= OnNotifyValueUpdated;
            _notifyChar.ValueUpdated += OnNotifyValueUpdated;

            await EnableNotificationsAsync(_notifyChar);

            Console.WriteLine($"Characteristic properties: {characteristic.Properties}");
        }

        private void OnNotifyValueUpdated(object s, CharacteristicUpdatedEventArgs e)
        {
            // The value is read from the characteristic when the event fires and passed unchanged
            // to subscribers, then logged as dash-separated hex, e.g. 01-0A-FF.
            DataReceived?.Invoke(this, e.Characteristic.Value);
            Console.WriteLine("[Notify] " + BitConverter.ToString(e.Characteristic.Value));
        }

        public async Task WriteAsync(string text)
        {
            if (_writeChar == null)
                throw new Exception("Write characteristic not set.");

            // Text is encoded as UTF-8 and sent in a single write with no splitting;
            // WriteLongDataAsync does the splitting.
            byte[] data = Encoding.UTF8.GetBytes(text);
            await _writeChar.WriteAsync(data);
        }

        public async Task WriteAsync(byte[] data)
        {
            if (_writeChar == null)
                throw new Exception("Write characteristic not set.");

            var properties = _writeChar.Properties;

            // Sprawdzenie możliwości zapisu
            bool supportsWrite = properties.HasFlag(CharacteristicPropertyType.Write) ||
                                 properties.HasFlag(CharacteristicPropertyType.WriteWithoutResponse);

            if (!supportsWrite)
                throw new Exception("This characteristic does not support writing.");

            // Wyślij dane
            int reason = await _writeChar.WriteAsync(data);
        }

        public async Task WriteLongDataAsync(byte[] data, int mtu = 185)
        {
            if (_writeChar == null)
                throw new ArgumentNullException(nameof(_writeChar));

            // Subtracts the 3-byte ATT write header from the MTU. The default of 185 gives
            // 182-byte chunks, so 400 bytes go out as 182, 182 and 36 and are logged as fragments
            // 1/3 to 3/3.
            int chunkSize = mtu - 3;
            Console.WriteLine($"[BLE] Rozpoczynam long write. Długość danych: {data.Length}, MTU: {mtu}, ChunkSize: {chunkSize}");

            int offset = 0;
            while (offset < data.Length)
            {
                // Take stops at the end of the array, so the last chunk holds only the remaining
                // bytes.
                var chunk = data.Skip(offset).Take(chunkSize).ToArray();
                try
                {
                    await _writeChar.WriteAsync(chunk);
                    Console.WriteLine($"[BLE] Wysłano fragment {(offset / chunkSize) + 1}/{Math.Ceiling((double)data.Length / chunkSize)}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[BLE] Błąd przy wysyłaniu fragmentu: {ex.Message}");
                    // A failed chunk is logged and rethrown, which ends the transfer; chunks
                    // already sent stay sent.
                    throw;
                }

                // Each chunk write is awaited and then followed by a 10 ms pause, so the writes go
                // out strictly one after another.
                await Task.Delay(10);
                offset += chunkSize;
            }

            Console.WriteLine("[BLE] Long write zakończony pomyślnie.");
        }

        public async Task EnableNotificationsAsync2(ICharacteristic characteristic)
        {
            if (characteristic == null)
                throw new ArgumentNullException(nameof(characteristic));

            // Pobierz CCCD – 0x2902 (Client Characteristic Configuration)
            var descriptors = await characteristic.GetDescriptorsAsync();
            // Finds the CCCD by the 16-bit UUID 0x2902 as it appears in the Bluetooth base UUID
            // string, e.g. 00002902-0000-1000-8000-00805f9b34fb.
            var cccd = descriptors.FirstOrDefault(d => d.Id.ToString().StartsWith("00002902", StringComparison.OrdinalIgnoreCase));

            // Without a CCCD the descriptor write and the 50 ms wait are skipped, and only
            // StartUpdatesAsync runs.
            if (cccd != null)
            {
                // 0x01 0x00 = Enable notifications
                await cccd.WriteAsync(new byte[] { 0x01, 0x00 });
                Console.WriteLine("CCCD ustawione pomyślnie (notify).");

                await Task.Delay(50);
            }

            await characteristic.StartUpdatesAsync();
            Console.WriteLine("StartUpdatesAsync wykonane");
        }

        /// <summary>
        /// Relies on StartUpdatesAsync alone, without the explicit CCCD write of
        /// EnableNotificationsAsync2; this is the variant that InitializeGattAsync calls.
        /// </summary>
        public async Task EnableNotificationsAsync(ICharacteristic characteristic)
        {
            if (characteristic == null)
                throw new ArgumentNullException(nameof(characteristic));

            // Start receiving notifications/indications
            await characteristic.StartUpdatesAsync();
            Console.WriteLine("[BLE] Notifications enabled via StartUpdatesAsync");
        }
    }
}
