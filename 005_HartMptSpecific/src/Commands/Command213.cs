/*
 * Sends a float threshold as the four data bytes of command 213 and stores the float the device
 * returns in FilterThreshold, which is publicly settable.
 */
using Hart.Universal;

namespace Hart.MptSpecific.Commands
{
    public class Command213 : HartCommand
    {
        private readonly float _filterThreshold;

        public Command213(Device device, float filterThreshold) : base(213, device, " Wpis współczynnika filtru progowego")
        {
            _filterThreshold = filterThreshold;
        }

        public override byte[] GetData()
        {
            var data = new byte[4];
            SetFloatValue(_filterThreshold, data, 0);
            return data;
        }

        public override bool SetData(byte[] data)
        {
            // A reply shorter than four bytes returns false and leaves FilterThreshold as it was.
            if (4 > data.Length)
            {
                return false;
            }
            FilterThreshold = GetFloatValue(data, 0);
            return true;
        }

        public float FilterThreshold { get; set; }
    }
}
