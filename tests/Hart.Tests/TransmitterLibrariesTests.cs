using System.Linq;
using Hart.DalnoRix.DataTypes;
using Hart.MpcSpecific.Commands;
using Hart.MptSpecific.Commands;
using Hart.MptSpecific.Extensions;
using Hart.MptSpecific;
using Hart.TalbeRa.Commands;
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
        private readonly DeviceStub _universal = new DeviceStub { ManufacturerId = 188, DeviceType = 123, DeviceId = 1, PollAddress = 1 };

        private Modem ModemWith(params IDeviceStub[] specific)
        {
            return new Modem(new DeviceStubComposite(new IDeviceStub[] { _universal }.Concat(specific).ToArray()));
        }

        [Fact]
        public void MpcLongTagReadsEmptyThenTheWrittenTag()
        {
            var modem = ModemWith(new Hart.MpcSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);

            Assert.Equal(string.Empty, Run(modem, new Command241(device)).LongTag.Trim('\0', ' '));
            Run(modem, new Command240(device, "PUMP STATION 4"));
            Assert.Equal("PUMP STATION 4", Run(modem, new Command241(device)).LongTag.Trim('\0', ' '));
        }

        [Fact]
        public void MpcLinearisationTableIsWrittenAndReadBack()
        {
            var modem = ModemWith(new Hart.MpcSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);
            var points = new[] { new Point(0, 0), new Point(50, 40), new Point(100, 100) };

            Run(modem, new Command135(device, 2, points));
            var table = Run(modem, new Command136(device, 2)).Table;

            Assert.Equal(points, table);
        }

        [Fact]
        public void MpcSensorModuleReplyNeedsAllFifteenBytes()
        {
            var command = new Command1283(new Device(), DeviceVariableCodes.PrimaryVariable);

            byte[] Reply(int length) => new byte[] { 0x05, 0x03 }.Concat(new byte[length]).ToArray();

            Assert.False(command.SetData(Reply(14)));
            Assert.True(command.SetData(Reply(15)));
        }

        [Fact]
        public void LcdSettingsAreWrittenAndReadBack()
        {
            var modem = ModemWith(new Hart.DalnoRix.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);

            Run(modem, new Hart.DalnoRix.Commands.Command132(device, LcdMeterDisplayVariable.PercentOfRange, LcdMeterDisplayDecimalPoint.XX_XXX));
            var read = Run(modem, new Hart.DalnoRix.Commands.Command133(device));

            Assert.Equal(LcdMeterDisplayVariable.PercentOfRange, read.MeterDispVar);
            Assert.Equal(LcdMeterDisplayDecimalPoint.XX_XXX, read.MeterDispDecPoint);
        }

        [Fact]
        public void MptUserTableIsWrittenAndReadBackRecordByRecord()
        {
            var modem = ModemWith(new Hart.MptSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);
            var table = new[] { new Point(4, 0), new Point(12, 50), new Point(20, 100) };

            foreach (var write in device.GetWriteOutputTableCommands(table))
                Run(modem, write);
            var read = new Point[60];
            var reads = device.GetReadOutputTableCommands(1, 3).ToList();
            foreach (var command in reads)
                Run(modem, command);
            read.UpdateFrom(reads);

            Assert.Equal(table, read.Take(3));
            Assert.Equal(new byte[] { 1, 3 }, reads[2].GetData().Take(2));
        }

        [Fact]
        public void MptSensorSetupIsWrittenAndReadBack()
        {
            var modem = ModemWith(new Hart.MptSpecific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);
            var write = new Command146(device, (InputRanges)1, (SensorConnections)2, (CjcTypes)1, (SensorTypes)3, (MeasureTypeCodes)1);

            Run(modem, write);
            var read = Run(modem, new Command145(device));

            Assert.Equal(write.GetData().Take(5), new[] { (byte)read.InputRange, (byte)read.SensorConnection, (byte)read.CjcType, (byte)read.SensorType, (byte)read.MeasureType });
        }

        [Fact]
        public void Msp1UserLimitsAreWrittenAndReadBack()
        {
            var modem = ModemWith(new Hart.Msp1Specific.Mocks.DeviceStub(_universal.Device));
            var device = Identify(modem, 1);

            Run(modem, new Hart.Msp1Specific.Commands.Command128(new Hart.Msp1Specific.Device(device), Hart.Msp1Specific.DeviceVariableCodes.CisnieniePt1, Hart.Msp1Specific.UserAlarmFlags.On, UnitCodes.bar, 10f, 1f, 0.5f));
            var read = Run(modem, new Hart.Msp1Specific.Commands.Command129(device, Hart.Msp1Specific.DeviceVariableCodes.CisnieniePt1));

            Assert.Equal(Hart.Msp1Specific.UserAlarmFlags.On, read.UserAlarm);
            Assert.Equal(UnitCodes.bar, read.Units);
            Assert.Equal(10f, read.UserUpperLimit);
            Assert.Equal(1f, read.UserLowerLimit);
        }

        [Fact]
        public void PositionerPidParametersEncodeAndDecode()
        {
            var write = new ApisCommand140(new Device(), 1.5f, 2f, 0.1f, 5f, 0.2f, 0.3f);
            var echo = new ApisCommand140(new Device(), 0, 0, 0, 0, 0, 0);

            Assert.True(echo.SetData(write.GetData()));
            Assert.Equal(new[] { 1.5f, 2f, 0.1f, 5f, 0.2f, 0.3f }, new[] { echo.Kp, echo.Ti, echo.Td, echo.Tf, echo.Kd, echo.Ka });
            Assert.Equal("Write PID parameters", write.Description);
        }

        [Fact]
        public void UnitsConvertAndCompareAcrossUnits()
        {
            var oneBar = 1.0.CreateAbsoluteValueWithUnit(UnitCodes.bar);

            Assert.Equal(100.0, oneBar.GetInUnit(UnitCodes.kPa).Value, 6);
            Assert.True(oneBar.IsEqual(100000.0.CreateAbsoluteValueWithUnit(UnitCodes.Pa), 3));
            Assert.True(oneBar.IsGreater(14.0.CreateAbsoluteValueWithUnit(UnitCodes.psi), 3));
            Assert.Equal(32.0, 0.0.CreateAbsoluteValueWithUnit(UnitCodes.Celsius).GetInUnit(UnitCodes.Fahrenheit).Value, 6);
        }
    }
}
