namespace Hart.Universal.Tables
{
    /// <summary>HART protocol major revision numbers (command 0, byte 4)</summary>
    public static class HartProtocolMajorRevisionCodes
    {
        /// <summary>HART revision 5</summary>
        public const byte HartProtocolRevision5 = 5;
    }
}
