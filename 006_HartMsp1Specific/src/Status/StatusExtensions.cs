/*
 * Extension methods that split command 48's TransmitterSpecificStatus into eight 16-bit words at
 * the even offsets 0 to 14 and cast each word to its flag enum. Each call decodes afresh from
 * whatever bytes the command currently holds, so reading all eight words needs at least 16 bytes.
 */
using Hart.Universal;
using Hart.Universal.Commands;

namespace Hart.Msp1Specific.Status
{
    public static class StatusExtensions
    {
        public static StartupStatusFlags GetStartupStatus(this Command48 command48)
        {
            return (StartupStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 0);
        }

        public static WdtStatusFlags GetWdtStatus(this Command48 command48)
        {
            return (WdtStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 2);
        }

        public static CommBusStatusFlags GetCommBusStatus(this Command48 command48)
        {
            return (CommBusStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 4);
        }

        /// <summary>
        /// Offsets 6 and 8 hold the two transducer words, and both are decoded as PtStatusFlags.
        /// </summary>
        public static PtStatusFlags GetPt1Status(this Command48 command48)
        {
            return (PtStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 6);
        }

        public static PtStatusFlags GetPt2Status(this Command48 command48)
        {
            return (PtStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 8);
        }

        public static NvmStatusFlags GetNvmStatus(this Command48 command48)
        {
            return (NvmStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 10);
        }

        public static DiagStatusFlags GetDiagStatus(this Command48 command48)
        {
            return (DiagStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 12);
        }

        public static OtherStatusFlags GetOtherStatus(this Command48 command48)
        {
            // This is the last word, at bytes 14 and 15, the highest offset any of these methods
            // reads.
            return (OtherStatusFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 14);
        }
    }
}
