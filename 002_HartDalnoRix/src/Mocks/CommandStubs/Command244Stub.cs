/*
 * Simulates the unit name write: it decodes the request into DeviceStub's unit and coefficients,
 * and replies by re-encoding them in the layout the device type selects.
 */
using Hart.DalnoRix.Commands;
using Hart.Universal;
using Hart.Universal.Mocks;

namespace Hart.DalnoRix.Mocks.CommandStubs
{
	class Command244Stub : HartCommand
	{
		readonly DeviceStub _device;
		public Command244Stub(DeviceStub device) : base(244, device.Device, string.Empty)
		{
			_device = device;
		}

		public override bool SetData(byte[] data)
		{
			// The empty name and zero values are never encoded here; this object is used only for
			// the decoding it inherits.
			var cmd = new Command244(_device.Device, string.Empty, 0, 0);
			if (cmd.SetData(data))
			{
				_device.UserUnit = cmd.UserUnit;
				_device.UserShift = cmd.UserShift;
				_device.UserAmpl = cmd.UserAmpl;
				return true;
			}
			return false;
		}

		public override byte[] GetData()
		{
			var cmd = new Command244(Device, _device.UserUnit, _device.UserShift, _device.UserAmpl);
			return cmd.GetData();
		}
	}
}
