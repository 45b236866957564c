/*
 * Tests the universal HART commands and the command transactions against the project's mock modem
 * and device stub. `Run` sends a command in a long-address or short-address transaction, asserts
 * the status is not an error, and returns the command so its decoded fields can be read.
 * `Identify` runs command 0 on a short address to fill a Device, which the long-address tests then
 * use. Some tests skip the modem and feed raw reply bytes to `SetData`. `RecordingModem` wraps the
 * mock modem so a test can compare the exact frames sent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Hart.CommandTransaction;
using Hart.Frames;
using Hart.Universal;
using Hart.Universal.Commands;
using Hart.Universal.CommandTransactions;
using Hart.Universal.Mocks;
using Hart.Universal.Statuses;
using Hart.Universal.Tables;
using Xunit;

namespace Hart.Tests
{
    /// <summary>Passes frames to the project's mock modem and keeps every request sent.</summary>
    public class RecordingModem : IModem
    {
        private readonly IModem _modem;
        /// <summary>
        /// Each entry is a copy of one request frame, in the order the frames were sent.
        /// </summary>
        public readonly List<byte[]> Sent = new List<byte[]>();

        public RecordingModem(params IDeviceStub[] stubs)
        {
            _modem = new Modem(stubs);
        }

        public bool Active => true;
        public void Open() { }
        public void Close() { }

        public int SendFrame(byte[] txBuffer, byte[] rxBuffer)
        {
            // Cloning keeps the recorded bytes intact if the caller reuses `txBuffer` for the next
            // frame.
            Sent.Add((byte[])txBuffer.Clone());
            return _modem.SendFrame(txBuffer, rxBuffer);
        }
    }

    public class UniversalTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test. A test that changes this stub,
        /// such as setting revision 7, therefore does not affect the others.
        /// </summary>
        private readonly DeviceStub _stub = new DeviceStub
        {
            ManufacturerId = 188, DeviceType = 123, DeviceId = 123456, PollAddress = 1, HardwareRevision = 0x2B,
            Tag = "DEMO1", Pv = () => 42.5f, Current = () => 10.8f, UpperRangeValue = 100, Damping = 0.3f
        };

        /// <summary>
        /// Passes the status text as the assertion message, so a failed transaction shows why it
        /// failed. Returning the same command lets a caller read its reply fields inline.
        /// </summary>
        internal static T Run<T>(IModem modem, T command, bool longAddress = true) where T : HartCommand
        {
            CommandTransaction.CommandTransaction transaction = longAddress
                ? new HartLongCommandTransaction(modem, command)
                : new HartShortCommandTransaction(modem, command);
            transaction.Execute();
            Assert.False(transaction.Status.IsError, transaction.Status.ToString());
            return command;
        }

        /// <summary>A master's view of the mock device after command 0 on its poll address.</summary>
        internal static Device Identify(IModem modem, byte pollAddress)
        {
            var device = new Device(pollAddress);
            // A short address is used because the long address is built from the identity that
            // command 0's reply fills in.
            Run(modem, new Command0(device), longAddress: false);
            return device;
        }

        [Fact]
        public void IdentifyKeepsTheRawHardwareRevision()
        {
            var device = Identify(new Modem(_stub), 1);

            Assert.Equal(188, device.ManufacturerId);
            Assert.Equal(123, device.DeviceType);
            Assert.Equal(123456u, device.DeviceId);
            // 0x2B must come back as the whole byte, not split into parts.
            Assert.Equal(0x2B, device.HardwareRevisionLevel);
        }

        [Fact]
        public void IdentifyRevision7ReadsTheLongReply()
        {
            _stub.HartProtocolMajorRevision = 7;
            var device = Identify(new Modem(_stub), 1);

            Assert.Equal(7, device.HartProtocolMajorRevision);
            Assert.Equal((ManufacturerIdentificationCodes)188, device.ManufacturerIdentificationCode);
        }

        [Fact]
        public void IdentifyByTagAnswersOnlyForItsTag()
        {
            var command = new Command11(new Device(), "DEMO1");
            // Bytes 188 and 123 match the stub's manufacturer and device type. The last three
            // bytes, 0x01E240, give 123456 as the device id.
            var reply = new byte[] { 254, 188, 123, 5, 5, 1, 2, 0x2B, 0, 0x01, 0xE2, 0x40 };

            Assert.True(command.SetData(reply));
            Assert.Equal(123456u, command.Device.DeviceId);
            // The request data is the tag "DEMO1" packed into 6 bytes.
            Assert.Equal(new Hart.Universal.DataTypes.PackedAscii("DEMO1", 6).Buffer, command.GetData());
        }

        [Fact]
        public async Task LongAddressTransactionReadsProcessValuesAndRaisesExecuted()
        {
            var modem = new Modem(_stub);
            var device = Identify(modem, 1);
            var pv = new Command1(device);
            var transaction = new HartLongCommandTransaction(modem, pv);
            var executed = 0;
            // Counts raises of `CommandExecuted`; one `ExecuteAsync` must raise it exactly once.
            transaction.CommandExecuted += (s, e) => executed++;

            await transaction.ExecuteAsync();

            Assert.Equal(1, executed);
            Assert.Equal(42.5f, pv.Pv);
            Assert.Equal(UnitCodes.kPa, pv.Units);
            // The current is compared to 3 decimal places; the Pv values are compared exactly.
            Assert.Equal(10.8f, Run(modem, new Command2(device)).Current, 3);
            Assert.Equal(42.5f, Run(modem, new Command3(device)).Pv);
        }

        [Fact]
        public void TransactionToAnAbsentDeviceReportsNoResponse()
        {
            // The stub answers at poll address 1, so a device at poll address 9 gets no reply and
            // the status is `NoResponse`.
            var transaction = new HartShortCommandTransaction(new Modem(_stub), new Command1(new Device(9)));

            transaction.Execute();

            Assert.IsType<Hart.CommandTransaction.Statuses.NoResponse>(transaction.Status);
        }

        [Fact]
        public void ReExecutingKeepsTheRequestAddress()
        {
            var modem = new RecordingModem(_stub);
            var transaction = new HartShortCommandTransaction(modem, new Command1(new Device(1)));

            transaction.Execute();
            transaction.Execute();

            // Both executions must send byte-identical frames, so the first run must not change
            // the address used by the second.
            Assert.Equal(modem.Sent[0], modem.Sent[1]);
        }

        [Fact]
        public void DeviceVariableReadsDecodeTheirSlots()
        {
            var command = new Command33(new Device(), DeviceVariableCodes.PrimaryVariable);
            // The reply has one 6-byte slot: byte 0 is left zero, byte 1 holds the unit code and
            // bytes 2 to 5 hold the float written by `SetFloatValue`.
            var reply = new byte[6];
            reply[0] = 0;
            reply[1] = (byte)UnitCodes.bar;
            HartCommand.SetFloatValue(1.25f, reply, 2);

            Assert.True(command.SetData(reply));
            Assert.Single(command.Slots);
            Assert.Equal(1.25f, command.Slots[0].Value);
            Assert.Equal(UnitCodes.bar, command.Slots[0].Unit);
        }

        [Fact]
        public void AdditionalStatusAcceptsAShortReply()
        {
            var command = new Command48(new Device());

            // A 14-byte reply is accepted with `AnalogOutputFixed` left null. A 16-byte reply also
            // sets it.
            Assert.True(command.SetData(new byte[14]));
            Assert.Null(command.AnalogOutputFixed);
            Assert.True(command.SetData(new byte[16]));
            Assert.NotNull(command.AnalogOutputFixed);
        }

        [Fact]
        public void FieldDeviceStatusTextListsTheSetConditions()
        {
            // 0x88 sets two bits, and the text lists one condition for each set bit, joined by
            // `Environment.NewLine`.
            var status = new FieldDeviceStatus(0x88);

            Assert.Equal("PrimaryVariableAnalogOutputFixed" + Environment.NewLine + "FieldDeviceMalfunction", status.ToString());
            Assert.Equal(status.ToString(), string.Format("{0}", (IFormattable)status));
            // The "X" format gives the raw byte in hex, while "L" on `Zero` gives an empty string
            // because no condition is set.
            Assert.Equal("88", status.ToString("X", null));
            Assert.Equal("", FieldDeviceStatus.Zero.ToString("L", null));
        }
    }
}
