using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BleGattApp.Services;
using Plugin.BLE;
using Xunit;

namespace Hart.Tests
{
    /// <summary>
    /// 010's BLE GATT service over the stand-in BLE radio, whose one device echoes writes as
    /// notifications.
    /// </summary>
    public class BleTests
    {
        [Fact]
        public async Task ScanConnectWriteAndLongWriteComeBackAsNotifications()
        {
            // The DataReceived handler adds to this list under a lock, since notifications can
            // arrive while the test thread is still writing.
            var received = new List<byte[]>();
            var service = new APIS_BLE_Service();
            service.DataReceived += (s, data) =>
            {
                lock (received)
                    received.Add(data);
            };

            await service.ScanAndConnectAsync("apis");
            await service.InitializeGattAsync(CrossBluetoothLE.StandInServiceId, CrossBluetoothLE.StandInCharacteristicId);
            await service.WriteAsync("hello");
            // 400 bytes go out as 182, 182 and 36 (MTU 185).
            var longData = Enumerable.Range(0, 400).Select(i => (byte)i).ToArray();
            await service.WriteLongDataAsync(longData);

            // Polls up to 50 times at 20 ms each, about one second in all, and stops early once
            // all four notifications are in. A shortfall then fails the count assert rather than
            // hanging the test.
            for (var i = 0; i < 50 && received.Count < 4; i++)
                Thread.Sleep(20);

            Assert.Equal(4, received.Count);
            Assert.Equal("hello", Encoding.UTF8.GetString(received[0]));
            Assert.Equal(new[] { 182, 182, 36 }, received.Skip(1).Select(d => d.Length).ToArray());
            Assert.Equal(longData, received.Skip(1).SelectMany(d => d).ToArray());
        }
    }
}
