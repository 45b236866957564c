using Hart.DalnoRix.Commands;
using Hart.Universal;
using Hart.Universal.Mocks;

namespace Hart.DalnoRix.Mocks.CommandStubs
{
	class Command132Stub : HartCommand
	{
		readonly DeviceStub _device;

		public Command132Stub(DeviceStub device) : base(132, device.Device, string.Empty)
		{
			_device = device;
		}

		/// <summary>
		/// The write layout matches command 133, so its parser is reused; only the display variable
		/// and decimal point are kept.
		/// </summary>
		public override bool SetData(byte[] data)
		{
			var cmd = new Command133(_device.Device);
			if (cmd.SetData(data))
			{
				_device.MeterDispVar = cmd.MeterDispVar;
				_device.MeterDispDecPoint = cmd.MeterDispDecPoint;
				return true;
			}
			return false;
		}

		public override byte[] GetData()
		{
			// The reply uses the Command132 defaults for every field but the two stored ones.
			var cmd = new Command132(_device.Device, _device.MeterDispVar, _device.MeterDispDecPoint);
			return cmd.GetData();
		}
	}
}
