namespace Hart.Universal.Tables
{
    /// <summary>Field device flag</summary>
    [System.Flags]
    public enum FlagAssignments : int
    {
        /// <summary>Undefined</summary>
        Undefined = 0,
        /// <summary>Field device is a multi-sensor field device</summary>
        Multi_Sensor_Field_Device = 1 << 0,
        /// <summary>Field device supports write operations to non-volatile memory</summary>
        Eeprom_Control = 1 << 1,
        /// <summary>This Field Device is a HART® Protocol Bridge Device and thus supports concentrators</summary>
        Protocol_Bridge_Device = 1 << 2,
        /// <summary>Field device is a 802.15.4-2.4 GHz DSSS with O-QPSK modulation</summary>
        IEEE_802_15_4__2_4GHz_DSSS_with_O_QPSK_Modulation = 1 << 3,
        /// <summary>Field device is C8PSK capable, but it is not supporting multi-drop (non-wireless) operation.</summary>
        C8PSK_Capable_Field_Device = 1 << 6,
        /// <summary>Field device supports multi-drop (non-wireless) operation only if C8PSK mode is enabled.</summary>
        C8PSK_in_Multi_Drop_Only = 1 << 7,
    }
}
