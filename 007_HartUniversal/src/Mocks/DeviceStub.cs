/*
 * Simulates a field device for tests by answering command numbers from a fixed table of command
 * stubs, each built with a reference to this stub. The stubs read and write the settable state
 * kept here. Identity fields are forwarded to the shared Device object so that frame addressing in
 * Modem sees the same values. Process values are delegates, so a test can supply readings that
 * change between requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.Universal.Mocks.CommandStubs;
using Hart.Universal.Statuses;
using Hart.Universal.Tables;

namespace Hart.Universal.Mocks
{
    public class DeviceStub : DeviceStubBase
    {
        public DeviceStub() : base(new Device())
        {
            // Keyed by each command's CmdNo, so list order does not matter. ToDictionary throws if
            // two stubs report the same number.
            _commands = new HartCommand[]
                            {
                                new Command0Stub(this),
                                new Command1Stub(this),
                                new Command2Stub(this),
                                new Command3Stub(this),
                                new Command6Stub(this),
                                new Command7Stub(this),
                                new Command12Stub(this),
                                new Command17Stub(this),
                                new Command13Stub(this),
                                new Command18Stub(this),
                                new Command16Stub(this),
                                new Command19Stub(this),
                                new Command14Stub(this),
                                new Command15Stub(this),
                                new Command34Stub(this),
                                new Command35Stub(this),
                                new Command36Stub(this),
                                new Command37Stub(this),
                                new Command40Stub(this),
                                new Command43Stub(this),
                                new Command44Stub(this),
                                new Command45Stub(this),
                                new Command46Stub(this),
                                new Command47Stub(this),
                                new Command50Stub(this),
                                new Command51Stub(this),
                                new Command53Stub(this),
                                new Command54Stub(this),
                                new Command55Stub(this),
                                new Command59Stub(this),
                            }.ToDictionary(c => c.CmdNo, c => c);
            // These go through the setters below, so they are stored as given and read back
            // upper-cased, for example "STUB".
            Tag = "Stub";
            Descriptor = "Fake device";
            Message = "Fake device";
        }

        /// <summary>
        /// Each read calls the delegate, so a test can swap in a function returning changing or
        /// random values. The defaults return constant numbers.
        /// </summary>
        public Func<float> Pv { get; set; } = () => 50;

        public UnitCodes PvUnit { get; set; } = UnitCodes.kPa;

        public Func<float> Sv { get; set; } = () => 25;

        public UnitCodes SvUnit { get; set; } = UnitCodes.Celsius;

        public Func<float> Tv { get; set; } = () => 20;

        public UnitCodes TvUnit { get; set; } = UnitCodes.Celsius;

        public Func<float> Fv { get; set; } = () => 0;

        public UnitCodes FvUnit { get; set; } = UnitCodes.Celsius;

        public Func<float> Por { get; set; } = () => 0;

        public Func<float> Current { get; set; } = () => 12;

        /// <summary>
        /// Device's setter is internal, and this property is the public way to change it. Values
        /// above 15 throw before Device is touched.
        /// </summary>
        public byte PollAddress { get { return this.Device.PollAddress; }
            set
            {
                if(value > 15) throw new ArgumentException("PollAddress > 15");
                this.Device.PollAddress = value;
            }
        }

        public uint DeviceId { get { return this.Device.DeviceId; } set { this.Device.DeviceId = value; } }

        public byte ManufacturerId { get { return this.Device.ManufacturerId; } set { this.Device.ManufacturerId = value; } }

        public byte DeviceType { get { return this.Device.DeviceType; } set { this.Device.DeviceType = value; } }

        public byte Preambles { get { return this.Device.Preambles; } set { this.Device.Preambles = value; } }

        public byte HartProtocolMajorRevision { get { return this.Device.HartProtocolMajorRevision; } set { this.Device.HartProtocolMajorRevision = value; } }
        /// <summary>
        /// This reads and writes DeviceRevisionLevel, which Device also exposes as
        /// TransmitterSpecificCmdRevision.
        /// </summary>
        public byte TransmitterSpecificCmdRevision { get { return this.Device.DeviceRevisionLevel; } set { this.Device.DeviceRevisionLevel = value; } }
        public byte SoftwareRevision { get { return this.Device.SoftwareRevisionLevel; } set { this.Device.SoftwareRevisionLevel = value; } }
        public byte HardwareRevision { get { return this.Device.HardwareRevisionLevel; } set { this.Device.HardwareRevisionLevel = value; } }

        public FlagAssignments Flags { get { return this.Device.Flags; } set { this.Device.Flags = value; } }


        public FieldDeviceStatus FieldDeviceStatus { get { return this.Device.FieldDeviceStatus; } set { this.Device.FieldDeviceStatus = value; } }

        /// <summary>
        /// The getter upper-cases on every read, but the setter keeps the original casing in the
        /// field.
        /// </summary>
        public string Message { get { return _message.ToUpper(); } set { _message = value; } }
        public string Tag { get { return _tag.ToUpper(); } set { _tag = value; } }
        public string Descriptor { get { return _descriptor.ToUpper(); } set { _descriptor = value; } }
        public uint FinalAssemblyNumber { get; set; }
        public uint SensorSerialNumber { get; set; }
        public float UpperSensorLimit { get; set; }
        public float LowerSensorLimit { get; set; }
        public float MinimumSpan { get; set; }
        /// <summary>
        /// All three dictionaries start empty and are keyed by a byte variable code. Entries can be
        /// added or changed, but the dictionaries themselves cannot be replaced.
        /// </summary>
        public IDictionary<byte, DeviceVariableInformation> DeviceVariableInformation { get; } = new Dictionary<byte, DeviceVariableInformation>();
        public IDictionary<byte, UnitCodes> DeviceVariableUnit { get; } = new Dictionary<byte, UnitCodes>();
        public IDictionary<byte, float> DeviceVariableDamping { get; } = new Dictionary<byte, float>();
        /// <summary>
        /// Typed as System.Enum, so any enum value can be assigned, not only DeviceVariableCodes.
        /// </summary>
        public System.Enum PrimaryVariableAssignments { get; set; } = DeviceVariableCodes.NotUsed;
        public System.Enum SecondaryVariableAssignments { get; set; } = DeviceVariableCodes.NotUsed;
        public System.Enum TertiaryVariableAssignments { get; set; } = DeviceVariableCodes.NotUsed;
        public System.Enum QuaternaryVariableAssignments { get; set; } = DeviceVariableCodes.NotUsed;
        public AlarmSelectionCodes AlarmSelectionCode { get; set; } = 0;
        public TransferFunctionCodes TransferFunctionCode { get; set; } = 0;
        public float UpperRangeValue { get; set; } = 0;
        public float LowerRangeValue { get; set; } = 0;
        public UnitCodes Units { get; set; } = 0;
        public float Damping { get; set; } = 0;
        public WriteProtectCodes WriteProtecCode { get; set; } = 0;
        public byte PrivateLabelDistributorCode { get; set; } = 0;
        public LoopCurrentModeCodes LoopCurrentMode { get; set; } = 0;

        /// <summary>
        /// DateTime.Parse uses the current culture when the stub is constructed.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Parse("2010.04.10");

        /// <summary>
        /// An open store that tests and command stubs can share values through, with no fixed keys.
        /// </summary>
        public readonly IDictionary<string, object> UserData = new Dictionary<string, object>();

        
        /// <summary>
        /// An unsupported number yields null, which DeviceStubBase.ProcessFrame turns into status
        /// 64 and a null response.
        /// </summary>
        protected override HartCommand OnProcessFrame(byte commandNumber)
        {
            if(!_commands.ContainsKey(commandNumber)) return null;
            return _commands[commandNumber];
        }

        private readonly Dictionary<byte, HartCommand> _commands;
        private string _message = String.Empty;
        private string _tag = String.Empty;
        private string _descriptor = String.Empty;
    }

    /// <summary>
    /// This is a value type, so changing a property on an entry read from DeviceVariableInformation
    /// changes only a copy. The entry must be assigned back to be updated.
    /// </summary>
    public struct DeviceVariableInformation
    {
        public System.Enum DeviceVariableCode { get; set; }

        public uint DeviceVariableTransducerSerialNumber { get; set; }

        public UnitCodes DeviceVariableLimitsMinimumSpanUnitsCode { get; set; }

        public float DeviceVariableUpperTransducerLimit { get; set; }

        public float DeviceVariableLowerTransducerLimit { get; set; }

        public float DeviceVariableDampingValue { get; set; }

        public float DeviceVariableMinimumSpan { get; set; }

        public DeviceVariableClassificationCodes DeviceVariableClassification { get; set; }

        public DeviceVariableFamilyCodes DeviceVariableFamily { get; set; }

        public uint AcquisitionPeriod { get; set; }

        public byte DeviceVariableProperties { get; set; }
    }
}
