/*
 * Bit meanings for the eight 16-bit status words that StatusExtensions cuts out of command 48's
 * transmitter-specific status. Each enum is a [Flags] set, so one word can report several
 * conditions at once. Each ends with a Reserved mask covering its unassigned high bits.
 */
using System;

namespace Hart.Msp1Specific.Status
{
    [Flags]
    public enum StartupStatusFlags : ushort
    {
        /// <summary>
        /// For example, a word of 0x0012 decodes as NvmCrcErrBasic | NvmRevertBackupFromBasic.
        /// </summary>
        AppCrcError = 0x0001,
        NvmCrcErrBasic = 0x0002,
        NvmCrcErrBackup = 0x0004,
        NvmCrcErrDefault = 0x00008,
        NvmRevertBackupFromBasic = 0x0010,
        NvmRevertBasicFromBackup = 0x0020,
        NvmRevertFromDefault = 0x0040,
        NvmRevertBackupError = 0x0080,
        NvmRevertBasicError = 0x0100,
        NvmDataCorrupted = 0x0200,
        /// <summary>
        /// 0xFC00 spans bits 10 to 15. HasFlag(Reserved) is true only when all six bits are set, so
        /// test a single reserved bit with a mask instead.
        /// </summary>
        Reserved = 0xFC00,
    }

    [Flags]
    public enum WdtStatusFlags : ushort
    {
        CommBusRuntimeAlarmError = 0x0001,
        CommBusRuntimeCriticalError = 0x0002,
        DvProcRuntimeCritialError = 0x0004,
        LcdHardwareError = 0x0008,
        LcdRuntimeError = 0x0010,
        /// <summary>
        /// 0xFFE0 spans bits 5 to 15, which leaves five defined bits.
        /// </summary>
        Reserved = 0xFFE0,
    }

    [Flags]
    public enum CommBusStatusFlags : ushort
    {
        CommBreakPt1 = 0x0001,
        CommBreakPt2 = 0x0002,
        Restart = 0x0004,
        Error = 0x0008,
        MbGapError = 0x0010,
        MbParityError = 0x0020,
        MbFrameError = 0x0040,
        MbOverrunError = 0x0080,
        MbWrongByteCountError = 0x0100,
        MbCrcError = 0x0200,
        MbCommandError = 0x0400,
        MbImproperRxMsgSize = 0x0800,
        MbInvalidAddressError = 0x1000,
        InvalidPt1Id = 0x2000,
        InvalidPt2Id = 0x4000,
        /// <summary>
        /// Every one of the 16 bits has a name here, with bit 15 as Reserved.
        /// </summary>
        Reserved = 0x8000,
    }

    /// <summary>
    /// This enum is backed by int, although GetPt1Status and GetPt2Status fill it from a 16-bit
    /// word. Every value, Reserved included, fits in bits 0 to 15.
    /// </summary>
    [Flags]
    public enum PtStatusFlags
    {
        QuartzError = 0x000001,
        AvccDvccError = 0x000002,
        AdsConfigError = 0x000004,
        AdsTimeoutError = 0x000008,
        Bufc0LimitError = 0x000010,
        Bufc2LimitError = 0x000020,
        PvOutOfLimitError = 0x000040,
        SvOutOfLimitError = 0x000080,
        ResetError = 0x000100,
        VoltageOutOfLimit = 0x000200,
        CpuTempOutOfLimit = 0x000400,
        TimestampOutOfLimit = 0x000800,
        DataCorrupted = 0x001000,
        Reserved = 0x00E000,
    }

    [Flags]
    public enum NvmStatusFlags
    {
        CrcErrBasic = 0x000001,
        CrcErrBackup = 0x000002,
        CrcErrDefault = 0x000004,
        NvmDataCorrupted = 0x000008,
        RevertBasicError = 0x000010,
        RevertBackupError = 0x000020,
        RamBufferCorrupted = 0x000040,
        RevertDefaultFromBasic = 0x000080,
        /// <summary>
        /// 0xFF00 marks the whole high byte, which leaves bits 0 to 7 defined.
        /// </summary>
        Reserved = 0x00FF00,
    }

    [Flags]
    public enum DiagStatusFlags
    {
        VrefError = 0x000001,
        ArefError = 0x000002,
        TempError = 0x000004,
        CpuError = 0x000008,
        RamError = 0x000010,
        RamDmaError = 0x000020,
        FlashError = 0x000040,
        OscError = 0x000080,
        MathError = 0x000100,
        FpuError = 0x000200,
        EccError = 0x000400,
        LoopCurrentError = 0x000800,
        NcnRstError = 0x001000,
        /// <summary>
        /// 0xE000 spans bits 13 to 15, as in PtStatusFlags.
        /// </summary>
        Reserved = 0x00E000
    }

    [Flags]
    public enum OtherStatusFlags
    {
        EccAlarm = 0x000001,
        DvProcNoInitData = 0x000002,
        DvProcTimestampOutOfLimit = 0x000004,
        AcProcIsensAlarm = 0x000008,
        AdProcTempAlarm = 0x000010,
        MenuInvalidPinBlock = 0x000020,
        Cmd200InvalidKey = 0x000040,
        Cmd200InvalidKeyBlock = 0x000080,
        StatManOutOfUserLimitDetect = 0x000100,
        StatManNonPvOutOfNominalLimitDetect = 0x000200,
        DvProcDvOutOfProcessingLimitDetect = 0x000400,
        NcnRstAlarm = 0x000800,
        Reserved = 0x00F000,
    }
}
