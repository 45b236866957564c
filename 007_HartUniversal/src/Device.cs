using Hart.Universal.Statuses;
using Hart.Universal.Tables;

namespace Hart.Universal
{
    public class Device : CommandTransaction.IDevice
    {
        public Device()
        : this(0)
        {
        }

        public Device(byte pollAddress)
        {
            PollAddress = pollAddress;
        }

        public Device(byte manufacturerId, byte deviceType, uint deviceId)
        {
            ManufacturerId = manufacturerId;
            DeviceType = deviceType;
            DeviceId = deviceId;
        }

        public Device
        (byte manufacturerId,
         byte deviceType,
         uint deviceId,
         byte preambles,
         byte hartProtocolMajorRevision,
         byte deviceRevisionLevel,
         byte softwareRevisionLevel,
         byte hardwareRevisionLevel,
         byte phisicalSignalingCode,
         byte flag,
         byte responsePreambles = 0,
         byte maximumNumberOfDeviceVariables = 0,
         ushort configurationChangeCounter = 0,
         byte extendedFieldDeviceStatus = 0,
         byte manufacturerIdentificationCode = 0,
         byte privateLabelDistributorCode = 0,
         byte deviceProfile = 0)
        {
            ManufacturerId = manufacturerId;
            DeviceType = deviceType;
            DeviceId = deviceId;
            Preambles = preambles;
            HartProtocolMajorRevision = hartProtocolMajorRevision;
            DeviceRevisionLevel = deviceRevisionLevel;
            SoftwareRevisionLevel = softwareRevisionLevel;
            HardwareRevisionLevel = hardwareRevisionLevel;
            PhisicalSignalingCode = (PhysicalSignalingCodes)phisicalSignalingCode;
            Flags = (FlagAssignments)flag;
            ResponsePreambles = responsePreambles;
            MaximumNumberOfDeviceVariables = maximumNumberOfDeviceVariables;
            ConfigurationChangeCounter = configurationChangeCounter;
            ExtendedFieldDeviceStatus = (ExtendedFieldDeviceStatusCodes)extendedFieldDeviceStatus;
            ManufacturerIdentificationCode = (ManufacturerIdentificationCodes)manufacturerIdentificationCode;
            PrivateLabelDistributorCode = (ManufacturerIdentificationCodes)privateLabelDistributorCode;
            DeviceProfile = (DeviceProfileCodes)deviceProfile;
        }

        public byte PollAddress { get; internal set; }

        public byte Preambles { get; internal set; } = 20;

        /// <summary>
        /// Master should determine whether or not to further communicate with a slave device by
        /// comparing HART Protocol Major Revision Number obtained by command 0 with the HART
        /// Protocol Major Revision Numbers of the Master device.
        /// </summary>
        public byte HartProtocolMajorRevision { get; internal set; } = 5;

        public byte ManufacturerId { get; internal set; }

        /// <summary>
        /// The expanded device type is a pointer to the specific device within a manufacturer’s
        /// product line and is used to coordinate compatibility issues.
        /// </summary>
        public ExpandedDeviceTypeCodes ExpandedDeviceType { get; internal set; }

        public byte DeviceRevisionLevel { get; internal set; }

        /// <summary>
        /// Master should determine whether or not to further communicate with a slave device by
        /// comparing Transmitter-Specific Command Revision Number obtained by Command 0
        /// with the Transmitter-Specific Command Revision Number of the Master device that sent Command 0.
        /// </summary>
        public byte TransmitterSpecificCmdRevision => DeviceRevisionLevel;

        /// <summary>
        /// The software revision level indicates the revision level of the device
        /// software. The software revision level is represented by a number between
        /// 0 and 254, with 255 being used as an indication that the software revision
        /// is contained in Command #44.
        /// </summary>
        public byte SoftwareRevisionLevel { get; internal set; }

        /// <summary>
        /// The hardware revision code consists of five bits. The five bits are used to
        /// • represent hardware revision levels from 0 to 31.
        /// </summary>
        public byte HardwareRevisionLevel { get; internal set; }

        public PhysicalSignalingCodes PhisicalSignalingCode { get; internal set; }

        public FlagAssignments Flags { get; internal set; }

        public uint DeviceId { get; internal set; }

        /// <summary>
        /// This is the minimum number of preambles a response message must contain.
        /// The response message preamble count is a number between 5 and 20 field device vendors should
        /// set this number to the smallest value that can be tolerated by their
        /// communications devices.
        /// Masters should note that some devices may return response messages with
        /// fewer preambles than indicated by this value because of limitations within
        /// the device.
        /// </summary>
        public byte ResponsePreambles { get; internal set; }

        public byte MaximumNumberOfDeviceVariables { get; internal set; }

        /// <summary>
        /// This unsigned integer is initialized to zero and incremented (with rollover to 0) by the slave 
        /// each time a configuration change is made to the device. This allows a master to quickly determine if it needs to update
        /// its configuration image of the slave. The mechanism for determining what constitutes a configuration change is unspecified.
        /// </summary>
        public ushort ConfigurationChangeCounter { get; internal set; }

        public ExtendedFieldDeviceStatusCodes ExtendedFieldDeviceStatus { get; internal set; }

        public FieldDeviceStatus FieldDeviceStatus { get; internal set; } = FieldDeviceStatus.Zero;

        public ManufacturerIdentificationCodes ManufacturerIdentificationCode { get; internal set; }

        public ManufacturerIdentificationCodes PrivateLabelDistributorCode { get; internal set; }

        public byte DeviceType { get; internal set; }

        /// <summary>
        /// The universal command revision is a number between 0 and 254, with 255
        ///being used as an indication that the universal command revision is contained in
        ///Command #44.
        /// </summary>
        public byte UniversalCommandRevision => HartProtocolMajorRevision;

        public DeviceProfileCodes DeviceProfile { get; internal set; }

        [System.Obsolete("Nie wiem po co to jest. Wartość skopiowana z FieldDeviceStatus")]
        public System.IFormattable DeviceStatus => FieldDeviceStatus;
    }
}
