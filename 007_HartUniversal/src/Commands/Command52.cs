/*
 * Sends one device variable code, reads the echoed code back as the same enum type, and adds text
 * for two status values.
 */
using System;

namespace Hart.Universal.Commands
{
    public class Command52 : HartCommand
    {
        public Command52(Device device, Enum code)
            : base(52, device, $"Set Device Variable Zero ({code})")
        {
            Code = code;
        }

        public Enum Code { get; private set; }

        public override byte[] GetData()
        {
            return new[] {Convert.ToByte(Code)};
        }

        public override bool SetData(byte[] data)
        {
            if (data.Length < 1)
            {
                return false;
            }
            
            // Code.GetType() is the type of the constructor's code, so a reply byte such as 0xF6
            // becomes that value of the same enum, whether or not a member has that name.
            Code = (Enum) Enum.ToObject(Code.GetType(), data[0]);
            return true;
        }

        protected override string GetCommandSpecificStatusDescription(byte status)
        {
            switch (status)
            {
                case 9:
                    return "Applied Process Too High";

                case 10:
                    return "Applied Process Too Low";

                default:
                    return base.GetCommandSpecificStatusDescription(status);
            }
        }
    }
}
