/*
 * Checks the manufacturer-specific command libraries against the project's mock devices. Each
 * modem joins the universal stub with one specific stub in a composite, and the specific stub is
 * built from the universal stub's Device. A test identifies the device with command 0 at poll
 * address 1, then runs write and read commands through `Run` and compares what comes back. Two
 * tests need no modem: one checks the reply-length limit of `Command1283` and one checks unit
 * conversions.
 */
using System.Linq;
using Hart.MpcSpecific.Commands;
using Hart.MptSpecific.Commands;
using Hart.MptSpecific.Extensions;
using Hart.MptSpecific;
using Hart.Universal;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;
using ValueWithUnitLib;
using ValueWithUnitLib.Absolute;
using Xunit;
using static Hart.Tests.UniversalTests;

namespace Hart.Tests
{
    /// <summary>Parts 002, 004, 005, 006, 008 and 011 over the project's own mocks, joined as demo mode joins them.</summary>
    public class TransmitterLibrariesTests
    {
        /// <summary>
        /// Poll address 1 is the address each test identifies. Every specific stub is built from
        /// this stub's Device, so both describe the same field device.
        /// </summary>
        private readonly DeviceStub _universal = new DeviceStub { ManufacturerId = 188, DeviceType = 123, DeviceId = 1, PollAddress = 1 };

        /// <summary>
        /// Puts the universal stub first and the given specific stubs after it in one composite
        /// behind a single mock `Modem`.
        /// </summary>
        private Modem ModemWith(params IDeviceStub[] specific)
        {
            return new Modem(new DeviceStubComposite(new IDeviceStub[] { _universal }.Concat(specific).ToArray()));
        }

        [Fact]
        public void MpcLongTagReadsEmptyThenTheWrittenTag()
        {
            var modem = ModemWith(new Hart.MpcSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);

            // The tag is trimmed of NUL and space padding, so an unwritten tag compares equal to
            // the empty string.
            Assert.Equal(string.Empty, Run(modem, new Command241(device)).LongTag.Trim('\0', ' '));
            Run(modem, new Command240(device, "PUMP STATION 4"));
            Assert.Equal("PUMP STATION 4", Run(modem, new Command241(device)).LongTag.Trim('\0', ' '));
            // A second write replaces the first, and its non-ASCII letters must read back
            // unchanged.
            Run(modem, new Command240(device, "STACJA ŁÓDŹ"));
            Assert.Equal("STACJA ŁÓDŹ", Run(modem, new Command241(device)).LongTag.Trim('\0', ' '));
        }

        [Fact]
        public void MpcLinearisationTableIsWrittenAndReadBack()
        {
            var modem = ModemWith(new Hart.MpcSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);
            var points = new[] { new Point(0, 0), new Point(50, 40), new Point(100, 100) };

            // The same table number 2 goes to both the write and the read, so the read returns the
            // table just written.
            Run(modem, new Command135(device, 2, points));
            var table = Run(modem, new Command136(device, 2)).Table;

            Assert.Equal(points, table);
        }

        [Fact]
        public void MpcSensorModuleReplyNeedsAllFifteenBytes()
        {
            var command = new Command1283(new Device(), DeviceVariableCodes.PrimaryVariable);

            // Builds a reply of the two fixed leading bytes plus `length` zero bytes. `Reply(14)`
            // is 16 bytes and is rejected, while `Reply(15)` is 17 bytes and is accepted, which
            // pins the boundary.
            byte[] Reply(int length) => new byte[] { 0x05, 0x03 }.Concat(new byte[length]).ToArray();

            Assert.False(command.SetData(Reply(14)));
            Assert.True(command.SetData(Reply(15)));
        }

        [Fact]
        public void MptUserTableIsWrittenAndReadBackRecordByRecord()
        {
            var modem = ModemWith(new Hart.MptSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);
            var table = new[] { new Point(4, 0), new Point(12, 50), new Point(20, 100) };

            foreach (var write in device.GetWriteOutputTableCommands(table))
                Run(modem, write);
            // The buffer holds 60 points, but only records 1 to 3 are read. `UpdateFrom` fills it
            // from the executed read commands, and only the first three entries are compared.
            var read = new Point[60];
            var reads = device.GetReadOutputTableCommands(1, 3).ToList();
            foreach (var command in reads)
                Run(modem, command);
            read.UpdateFrom(reads);

            Assert.Equal(table, read.Take(3));
            // The third read request's data starts with the same two values, 1 and 3, that were
            // passed to `GetReadOutputTableCommands`.
            Assert.Equal(new byte[] { 1, 3 }, reads[2].GetData().Take(2));
        }

        [Fact]
        public void UnitsConvertAndCompareAcrossUnits()
        {
            var oneBar = 1.0.CreateAbsoluteValueWithUnit(UnitCodes.bar);

            // 1 bar is 100 kPa and 100000 Pa. It is also slightly more than 14 psi, so `IsGreater`
            // holds at 3 digits. 0 °C converts to 32 °F.
            Assert.Equal(100.0, oneBar.GetInUnit(UnitCodes.kPa).Value, 6);
            Assert.True(oneBar.IsEqual(100000.0.CreateAbsoluteValueWithUnit(UnitCodes.Pa), 3));
            Assert.True(oneBar.IsGreater(14.0.CreateAbsoluteValueWithUnit(UnitCodes.psi), 3));
            Assert.Equal(32.0, 0.0.CreateAbsoluteValueWithUnit(UnitCodes.Celsius).GetInUnit(UnitCodes.Fahrenheit).Value, 6);
        }
    }
}
