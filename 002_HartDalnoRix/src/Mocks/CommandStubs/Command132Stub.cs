/*
 * Simulates a device handling the LCD and keys write: it decodes the request into the shared
 * DeviceStub state and answers with that state encoded again.
 */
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
		/// The write layout matches command 133, so its parser is reused; all six fields are kept.
		/// </summary>
		public override bool SetData(byte[] data)
		{
			// A request under six bytes stores nothing and returns false, so the earlier settings
			// stay in place.
			var cmd = new Command133(_device.Device);
			if (cmd.SetData(data))
			{
				_device.LocalControl = cmd.LocalControl;
				_device.MeterConfig = cmd.MeterConfig;
				_device.MeterDispMode = cmd.MeterDispMode;
				_device.MeterDispEBiasCnt = cmd.MeterDispEBiasCnt;
				_device.MeterDispVar = cmd.MeterDispVar;
				_device.MeterDispDecPoint = cmd.MeterDispDecPoint;
				return true;
			}
			return false;
		}

		public override byte[] GetData()
		{
			// A Command132 built from the stored values gives the reply in the request's byte
			// order, so an accepted write is echoed back.
			var cmd = new Command132(_device.Device, _device.LocalControl, _device.MeterConfig, _device.MeterDispMode,
				_device.MeterDispVar, _device.MeterDispDecPoint, _device.MeterDispEBiasCnt);
			return cmd.GetData();
		}
	}
}
