/*
 * Builds and parses an eight-byte payload: three single-byte codes at offsets 0 to 2, a four-byte
 * float value at offsets 3 to 6 written with Converters.SetFloat, and a status byte at offset 7.
 */
using Hart.Universal;

namespace Hart.TalbeRa.Commands
{
    public class ApisCommand79 : HartCommand
    {
        public byte DeviceVariableCode { get; set; } // device variable code
        public byte WriteCommandCode { get; set; } // write command code
        public byte UnitsCode { get; set; } // units code
        public float VariableValue { get; set; } // variable value
        public byte VariableStatus { get; set; } // variable status														 
        public ApisCommand79(Device device, byte DeviceVariableCode, byte WriteCommandCode, byte UnitsCode, float VariableValue, byte VariableStatus) : base(79, device, AppResources.TemporaryVariablesWrite)
        {
            this.DeviceVariableCode = DeviceVariableCode;
            this.WriteCommandCode = WriteCommandCode;
            this.UnitsCode = UnitsCode;
            this.VariableValue = VariableValue;
            this.VariableStatus = VariableStatus;
        }

        public override byte[] GetData()
        {
            byte[] buffer = new byte[8];
            buffer[0] = DeviceVariableCode;
            buffer[1] = WriteCommandCode;
            buffer[2] = UnitsCode;
            // The float starts at offset 3, so it spans bytes 3 to 6 and the status byte must
            // follow at 7.
            Converters.SetFloat(VariableValue, buffer, 3);
            buffer[7] = VariableStatus;

            return buffer;
        }

        public override bool SetData(byte[] data)
        {
            // SetData reads exactly the layout GetData writes, so a payload produced by GetData
            // decodes to the same values; shorter data returns false.
            if (data.Length >= 8)
            {
                DeviceVariableCode = data[0];
                WriteCommandCode = data[1];
                UnitsCode = data[2];
                VariableValue = Converters.GetFloat(data, 3);
                VariableStatus = data[7];

                return true;
            }
            return false;
        }
    }
}
