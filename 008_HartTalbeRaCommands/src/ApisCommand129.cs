using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    /// <summary>
    /// Class to read the configuration of the device pressure sensors.
    /// </summary>
    public class ApisCommand129 : HartCommand
    {
        // Attributes
        public float PressA;
        public float PressB;

        // Constructors
        public ApisCommand129(Device device) : base(129, device, AppResources.ReadPressParameters)
        {

        }

        public override bool SetData(byte[] data)
        {
            if (data.Length >= 8)
            {
                PressA = Converters.GetFloat(data, 0);
                PressB = Converters.GetFloat(data, 4);
                return true;
            }
            return false;
        }
    }
}
