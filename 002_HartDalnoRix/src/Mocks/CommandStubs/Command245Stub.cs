/*
 * Answers the unit name read with DeviceStub's stored name and coefficients, encoded by Command244
 * in the layout Command245 expects.
 */
using Hart.DalnoRix.Commands;
using Hart.Universal;
using Hart.Universal.Mocks;

namespace Hart.DalnoRix.Mocks.CommandStubs
{
	class Command245Stub : HartCommand
	{
		readonly DeviceStub _device;
		public Command245Stub(DeviceStub device) : base(245, device.Device, string.Empty)
		{
			_device = device;
		}

		public override byte[] GetData()
		{
			var cmd = new Command244(Device, _device.UserUnit, _device.UserShift, _device.UserAmpl);
			return cmd.GetData();
		}
	}
}
