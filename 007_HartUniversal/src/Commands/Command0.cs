namespace Hart.Universal.Commands
{
    using System;
    using Tables;

    /// <summary>
    /// Read unique identifier
    /// </summary>
    public class Command0 : HartCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command0"/> class. 
        /// </summary>
        /// <param name="device">Device to get its unique identifier.</param>
        public Command0(Device device)
            : this(device, "Read unique identifier")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command0"/> class.
        /// </summary>
        /// <param name="device">Device to work with.</param>
        /// <param name="description">Custom command description.</param>
        public Command0(Device device, string description)
            : this(0, device, description)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command0"/> class.
        /// </summary>
        /// <param name="cmdNo">The unique identifier of the command.</param>
        /// <param name="device">Device to work with.</param>
        /// <param name="description">Custom command description.</param>
        protected Command0(byte cmdNo, Device device, string description)
            : base(cmdNo, device, description)
        {
        }

        /// <summary>
        /// Gets the response expanded device type.
        /// </summary>
        public ExpandedDeviceTypeCodes ExpandedDeviceType => Device.ExpandedDeviceType;

        /// <summary>
        /// Gets the device manufacturer identification code.
        /// </summary>
        public byte ManufacturerId => Device.ManufacturerId;

        /// <summary>
        /// Gets the device type code.
        /// </summary>
        public byte DeviceType => Device.DeviceType;

        /// <summary>
        /// Gets the device identification number.
        /// </summary>
        public UInt32 DeviceId => Device.DeviceId;

        /// <summary>
        /// Gets the minimum number of request preambles required by the device.
        /// </summary>
        public byte Preambles => Device.Preambles;

        /// <summary>
        /// Gets the software revision level of the device.
        /// </summary>
        public byte SoftwareRevision => Device.SoftwareRevisionLevel;

        /// <summary>
        /// Gets the hardware revision level of the device.
        /// </summary>
        public byte HardwareRevision => Device.HardwareRevisionLevel;

        /// <summary>
        /// Gets the flag asignment.
        /// </summary>
        public FlagAssignments Flags => Device.Flags;

        /// <summary>
        /// Gets the transmitter specific command revision.
        /// </summary>
        public byte TransmitterSpecificCmdRevision => Device.TransmitterSpecificCmdRevision;

        /// <summary>
        /// Gets the device revision level.
        /// </summary>
        public byte DeviceRevisionLevel => Device.DeviceRevisionLevel;

        /// <summary>
        /// Gets the command 0 revision level.
        /// </summary>
        public byte UniversalCommandRevision => Device.UniversalCommandRevision;

        /// <summary>
        /// Gets the HART protocol major revision.
        /// </summary>
        public byte HartProtocolMajorRevision => Device.HartProtocolMajorRevision;

        /// <summary>
        /// Gets the minimum number of response preambles required by the device.
        /// </summary>
        public byte ResponsePreambles => Device.ResponsePreambles;

        /// <summary>
        /// Gets number of device variables supported.
        /// </summary>
        public byte MaximumNumberOfDeviceVariables => Device.MaximumNumberOfDeviceVariables;

        /// <summary>
        /// Gets configuration change counter.
        /// </summary>
        public ushort ConfigurationChangeCounter => Device.ConfigurationChangeCounter;

        /// <summary>
        /// Gets the extended field device status.
        /// </summary>
        public ExtendedFieldDeviceStatusCodes ExtendedFieldDeviceStatus => Device.ExtendedFieldDeviceStatus;

        /// <summary>
        /// Gets the device manufacturer identification code.
        /// </summary>
        public ManufacturerIdentificationCodes ManufacturerIdentificationCode => Device.ManufacturerIdentificationCode;

        /// <summary>
        /// Gets the private label distributor code.
        /// </summary>
        public ManufacturerIdentificationCodes PrivateLabelDistributorCode => Device.PrivateLabelDistributorCode;

        /// <summary>
        /// Gets the device profile code.
        /// </summary>
        public DeviceProfileCodes DeviceProfile => Device.DeviceProfile;

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // The reply must carry at least the 12 bytes read below and begin with 254; anything
            // else leaves the device untouched and reports failure.
            if (data.Length < 12 || data[0] != 254)
            {
                return false;
            }

            // Each field is written straight into the shared Device, so a success here changes
            // what every command built on the same Device reads back.
            Device.ManufacturerId = data[1];
            Device.DeviceType = data[2];
            Device.Preambles = data[3];
            Device.HartProtocolMajorRevision = data[4];
            Device.DeviceRevisionLevel = data[5];
            Device.SoftwareRevisionLevel = data[6];
            // Byte 7 packs two fields: the upper five bits hold the hardware revision and the
            // lower three the signaling code. The raw byte is kept as the hardware revision level,
            // as every reader compares it; the signaling code is taken apart.
            Device.HardwareRevisionLevel = data[7];
            Device.PhisicalSignalingCode = (PhysicalSignalingCodes)(data[7] & 0x07);  // Last 3 bits.
            Device.Flags = (FlagAssignments)data[8];
            // The device id occupies three bytes, 9 to 11, so it never exceeds 0xFFFFFF.
            Device.DeviceId = Get24BitUInt(data, 9);
            // Bytes 1 and 2 are read again as one 16-bit value, so the expanded type overlaps the
            // manufacturer id and device type set above.
            Device.ExpandedDeviceType = (ExpandedDeviceTypeCodes)GetUInt16Value(data, 1);
            // This one-byte code is only a default; a revision 7 reply replaces it with the 16-bit
            // code from bytes 17 and 18.
            Device.ManufacturerIdentificationCode = (ManufacturerIdentificationCodes)Device.ManufacturerId;

            // Revision 7 replies carry ten extra bytes. For other revisions these Device fields
            // keep whatever values they held before.
            if (this.HartProtocolMajorRevision == 7)
            {
                // By now the common fields are already written to Device, so a short revision 7
                // reply returns false with the device partly updated.
                if (data.Length < 22)
                {
                    return false;
                }

                Device.ResponsePreambles = data[12];
                Device.MaximumNumberOfDeviceVariables = data[13];
                Device.ConfigurationChangeCounter = GetUInt16Value(data, 14);
                Device.ExtendedFieldDeviceStatus = (ExtendedFieldDeviceStatusCodes)data[16];
                Device.ManufacturerIdentificationCode = (ManufacturerIdentificationCodes)GetUInt16Value(data, 17);
                Device.PrivateLabelDistributorCode = (ManufacturerIdentificationCodes)GetUInt16Value(data, 19);
                Device.DeviceProfile = (DeviceProfileCodes)data[21];
            }

            return true;
        }
    }
}
