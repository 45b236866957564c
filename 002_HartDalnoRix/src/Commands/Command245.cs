/*
 * Decodes a user unit name and two float coefficients from a reply, picking the layout from the
 * device's manufacturer and type. Command244 makes the same choice when writing, and Command243
 * decodes the same way under another number.
 */
using Hart.Universal;
using System.Text;

namespace Hart.DalnoRix.Commands
{
	public class Command245 : HartCommand
	{
		public Command245(Device device)
		: base(245, device, "Read user's unit name and rearrange coefficients")
		{
		}

		protected Command245(byte cmdNo, Device device, string description) : base(cmdNo, device, description)
		{
		}

		public string UserUnit { get; private set; }
		public float UserShift { get; private set; }
		public float UserAmpl { get; private set; }

		/// <summary>
		/// Returns true, meaning the 15-byte layout, unless the manufacturer id is 0xBC and the
		/// device type is 0x7E or 0x7C, which take the 24-byte layout.
		/// </summary>
		protected bool Use15BytesData
		{
			get
			{
				bool isMpx = (Device.ManufacturerId == 0xBC) && (Device.DeviceType == 0x7E);
				bool isMpc = (Device.ManufacturerId == 0xBC) && (Device.DeviceType == 0x7C);
				return !(isMpx || isMpc);
			}
		}

		public override bool SetData(byte[] data)
		{
			if (!Use15BytesData)
				return Set24BytesData(data);
			return Set15BytesData(data);
		}

		bool Set15BytesData(byte[] data)
		{
			if (data.Length < 15)
				return false;
			// The padding is trimmed, so a name written as "kPa" plus four spaces reads back as
			// "kPa".
			UserUnit = new UTF8Encoding().GetString(data, 0, 7).TrimEnd();
			UserShift = GetFloatValue(data, 7);
			UserAmpl = GetFloatValue(data, 11);
			return true;
		}

		bool Set24BytesData(byte[] data)
		{
			if (data.Length < 24)
				return false;
			// Only bytes 0 to 14 form the name; byte 15 is skipped.
			UserUnit = new UTF8Encoding().GetString(data, 0, 15).TrimEnd();
			UserShift = GetFloatValue(data, 16);
			UserAmpl = GetFloatValue(data, 20);
			return true;
		}
	}
}
