/*
 * Reads a product code from the first 16 bytes of the reply.
 */
using System;
using System.Text;
using Hart.Universal;

namespace Hart.MpcSpecific.Commands
{
    public class Command231 : HartCommand
    {
        public Command231(Device device
            ) : base(231, device, "Read product code")
        {
        }

        /// <summary>
        /// Podczas odczytu dostajemy 16byte ale nie wypełnione StrPL
        /// </summary>
        public String ProductCode { get; private set; }

        public override Boolean SetData(Byte[] data)
        {
            if (data.Length < 16)
            {
                return false;
            }

            // All 16 bytes are decoded as UTF-8 with no trimming, so padding stays in ProductCode,
            // and multi-byte sequences give fewer than 16 characters.
            ProductCode = new UTF8Encoding().GetString(data, 0, 16);
            return true;
        }
    }
}
