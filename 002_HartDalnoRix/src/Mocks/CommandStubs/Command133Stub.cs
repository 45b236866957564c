/*
 * Answers the LCD and keys read with DeviceStub's current settings, encoded by Command132 so the
 * bytes match what Command133 decodes.
 */
using Hart.DalnoRix.Commands;
using Hart.Universal;
using Hart.Universal.Mocks;

namespace Hart.DalnoRix.Mocks.CommandStubs
{
	class Command133Stub : HartCommand
	{
		readonly DeviceStub _device;

		public Command133Stub(DeviceStub device) : base(133, device.Device, string.Empty)
		{
			_device = device;
		}

		public override byte[] GetData()
		{
			var cmd = new Command132(_device.Device, _device.LocalControl, _device.MeterConfig, _device.MeterDispMode,
				_device.MeterDispVar, _device.MeterDispDecPoint, _device.MeterDispEBiasCnt);
			return cmd.GetData();
		}
	}
}
