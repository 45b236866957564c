/*
 * Copies a 16-byte payload into EventData unchanged.
 */
using System;
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand205 : HartCommand
    {
        // Attributes
        public byte[] EventData = new byte[16];

        public ApisCommand205(Device device) : base(205, device, AppResources.EventHistoryRead)
        {

        }

        public override bool SetData(byte[] data)
        {
            // The length must be exactly 16; longer or shorter data returns false and keeps the
            // previous EventData contents.
            if (data.Length == 16)
            {
                data.CopyTo(EventData, 0);
                return true;
            }
            return false;
        }
    }
}
