/*
 * Defines block-memory diagnostic bit sets for three firmware variants, and the undo codes that
 * the undo-trims command sends. Each flag enum is a 16-bit mask whose members carry a Description
 * text for display. A set of bits is read by testing the word against these members.
 */
using System;
using System.ComponentModel;

namespace Hart.MpcSpecific
{
    //MPC1 Rev.1
    [Flags]
    public enum BlockMemoryDiagnosticsFlags : ushort
    {
        /// <summary>
        /// Bits 0 to 6 mean the same in all three enums, and bits 8 to 15 have no member in any of
        /// them.
        /// </summary>
        [Description("INFO block checksum fault")] INFO_FAULT = 1 << 0,
        [Description("INFO block recovery")] INFO_RECOVERY = 1 << 1,
        [Description("INFO recovery fault")] INFO_RECOVERY_FAULT = 1 << 2,
        [Description("Backup INFO block checksum fault")] BACKUP_INFO_FAULT = 1 << 3,
        [Description("Backup INFO block recovery")] BACKUP_INFO_RECOVERY = 1 << 4,
        [Description("Backup INFO block recovery fault")] BACKUP_INFO_RECOVERY_FAULT = 1 << 5,
        [Description("Flash consistency fault")] FLASH_CONSISTENCY_FAULT = 1 << 6
    }

    //MPC1 Rev.3
    [Flags]
    public enum BlockMemoryDiagnosticsFlagsRev3 : ushort
    {
        /// <summary>
        /// This enum repeats bits 0 to 6 and adds bit 7.
        /// </summary>
        [Description("INFO block checksum fault")] INFO_FAULT = 1 << 0,
        [Description("INFO block recovery")] INFO_RECOVERY = 1 << 1,
        [Description("INFO recovery fault")] INFO_RECOVERY_FAULT = 1 << 2,
        [Description("Backup INFO block checksum fault")] BACKUP_INFO_FAULT = 1 << 3,
        [Description("Backup INFO block recovery")] BACKUP_INFO_RECOVERY = 1 << 4,
        [Description("Backup INFO block recovery fault")] BACKUP_INFO_RECOVERY_FAULT = 1 << 5,
        [Description("Flash consistency fault")] FLASH_CONSISTENCY_FAULT = 1 << 6,
                /// <summary>
                /// The SIL enum below has the same values and differs only in the description text
                /// of bit 7.
                /// </summary>
                [Description("Flash CRC hot test fault")] FLASH_CRC_HOT_TEST = 1 << 7
    }

    //MPC1 Rev.3 (SIL feature)
    [Flags]
    public enum BlockMemoryDiagnosticsFlagsSil : ushort
    {
        [Description("INFO block checksum fault")] INFO_FAULT = 1 << 0,
        [Description("INFO block recovery")] INFO_RECOVERY = 1 << 1,
        [Description("INFO recovery fault")] INFO_RECOVERY_FAULT = 1 << 2,
        [Description("Backup INFO block checksum fault")] BACKUP_INFO_FAULT = 1 << 3,
        [Description("Backup INFO block recovery")] BACKUP_INFO_RECOVERY = 1 << 4,
        [Description("Backup INFO block recovery fault")] BACKUP_INFO_RECOVERY_FAULT = 1 << 5,
        [Description("Flash consistency fault")] FLASH_CONSISTENCY_FAULT = 1 << 6,
        /// <summary>
        /// In both enums that define it, bit 7 is the highest named bit, so a word with bits 8 to
        /// 15 set holds values with no member here.
        /// </summary>
        [Description("Flash CRC hot test")] FLASH_CRC_HOT_TEST = 1 << 7
    }

    /// <summary>
    /// Command138 casts a member straight into its request byte, so changing a number here changes
    /// what is sent.
    /// </summary>
    public enum UndoType : byte
    {
        UndoZeroTrim = 0x00,
        UndoSensorTrim = 0x01,
        UndoAnalogOutputTrim = 0x02
    }
}
