// Stands in for the parts of the loop's field devices that the project's mocks do not answer: the
// write protection and its access code (247 switches protection on or off, 246 changes the code;
// both need the present code), the sensor serial number write (49, refused while write protected)
// and, on an MSP1 (device type 115), the selected transducer registers of its two pressure
// transducers (137). Each answer is worked out from the request and the device's own stub, so what
// one command writes the others read back (15 shows the protection, 14 the serial number).
using System.Collections.Generic;
using System.Linq;
using Hart.Universal;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;

using DeviceStub = Hart.Universal.Mocks.DeviceStub;

namespace StandIn.HartLoop
{
	public partial class StandInLoop
	{
		partial void AddAnswers(List<IDeviceStub> stubs)
		{
			var universal = stubs.OfType<DeviceStub>().FirstOrDefault();
			if (universal != null)
				stubs.Add(new TransmitterExtras(universal));
		}
	}

	public class TransmitterExtras : IDeviceStub
	{
		// HART command statuses.
		private const byte TooFewBytes = 5;
		private const byte WriteProtected = 7;
		private const byte AccessRestricted = 16;

		private readonly DeviceStub _universal;
		private readonly byte[] _code = new byte[4];

		public TransmitterExtras(DeviceStub universal)
		{
			_universal = universal;
		}

		public Device Device => _universal.Device;

		public byte CommandStatus { get; private set; }

		public byte[] ProcessFrame(byte command, byte[] data)
		{
			CommandStatus = 0;
			switch (command)
			{
				case 49:
					return WriteSensorSerialNumber(data);
				case 137:
					return Device.DeviceType == 115 ? ReadTransducerRegisters(data) : null;
				case 246:
					return ChangeCode(data);
				case 247:
					return SetWriteProtect(data);
				default:
					return null;
			}
		}

		private byte[] WriteSensorSerialNumber(byte[] data)
		{
			if (data.Length < 3)
				return Refuse(TooFewBytes);
			if (_universal.WriteProtecCode == WriteProtectCodes.Yes)
				return Refuse(WriteProtected);

			_universal.SensorSerialNumber = HartCommand.Get24BitUInt(data, 0);
			var reply = new byte[3];
			HartCommand.Set24BitUInt(_universal.SensorSerialNumber, reply, 0);
			return reply;
		}

		/// <summary>
		/// Request: the present code (4 bytes) and the wanted state; the reply echoes the code and
		/// gives the state the device is now in.
		/// </summary>
		private byte[] SetWriteProtect(byte[] data)
		{
			if (data.Length < 5)
				return Refuse(TooFewBytes);
			if (!data.Take(4).SequenceEqual(_code))
				return Refuse(AccessRestricted);

			_universal.WriteProtecCode = data[4] == 0 ? WriteProtectCodes.No : WriteProtectCodes.Yes;
			return _code.Concat(new[] { (byte)_universal.WriteProtecCode }).ToArray();
		}

		/// <summary>
		/// Request: the present code, then the new one (4 bytes each); the reply echoes both.
		/// </summary>
		private byte[] ChangeCode(byte[] data)
		{
			if (data.Length < 8)
				return Refuse(TooFewBytes);
			if (!data.Take(4).SequenceEqual(_code))
				return Refuse(AccessRestricted);

			var reply = data.Take(8).ToArray();
			System.Array.Copy(data, 4, _code, 0, 4);
			return reply;
		}

		/// <summary>
		/// Transducer 0 or 1 (PC1, PC2): its limits and damping are those of its pressure device
		/// variable (codes 1 and 2) where commands 54/55 know them, else the device's sensor limits
		/// and damping; its compensated temperature range (-40 to 85 °C) and 10 ms reply delay are
		/// the transducer's own; its Modbus address is its number plus one and its id follows the
		/// device id.
		/// </summary>
		private byte[] ReadTransducerRegisters(byte[] data)
		{
			if (data.Length < 1)
				return Refuse(TooFewBytes);
			if (data[0] > 1)
				return Refuse(2);

			var code = (byte)(data[0] + 1);
			DeviceVariableInformation info;
			var known = _universal.DeviceVariableInformation.TryGetValue(code, out info);
			float damping;
			if (!_universal.DeviceVariableDamping.TryGetValue(code, out damping))
				damping = known ? info.DeviceVariableDampingValue : _universal.Damping;

			var reply = new byte[35];
			reply[0] = data[0];
			HartCommand.SetFloatValue(known ? info.DeviceVariableUpperTransducerLimit : _universal.UpperSensorLimit, reply, 1);
			HartCommand.SetFloatValue(known ? info.DeviceVariableLowerTransducerLimit : _universal.LowerSensorLimit, reply, 5);
			HartCommand.SetFloatValue(85, reply, 9);
			HartCommand.SetFloatValue(-40, reply, 13);
			HartCommand.SetFloatValue(damping, reply, 17);
			HartCommand.SetUInt16Value(10, reply, 21);
			HartCommand.SetUInt16Value(Device.HardwareRevisionLevel, reply, 23);
			HartCommand.SetUInt16Value(Device.SoftwareRevisionLevel, reply, 25);
			HartCommand.SetUInt16Value(code, reply, 27);
			HartCommand.Set24BitUInt(Device.DeviceId, reply, 29);
			HartCommand.Set24BitUInt(code, reply, 32);
			return reply;
		}

		private byte[] Refuse(byte status)
		{
			CommandStatus = status;
			return new byte[0];
		}
	}
}
