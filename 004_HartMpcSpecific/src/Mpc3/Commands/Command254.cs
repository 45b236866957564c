using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Mpc3.Commands
{
	/// <summary>
	/// Command which allow read BUFC0, BUFC2 and BUFC3
	/// </summary>
	public class Command254 : HartCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command254"/> class.
		/// </summary>
		/// <param name="device">Device</param>
		public Command254(Device device) : base(254, device, "Read BUFCx")
		{
		}
 
		#endregion


		#region public members

		/// <summary>
		/// PFC0 storage place
		/// </summary>
		public float Bufc0 { get; private set; }

		/// <summary>
		/// Constant h
		/// </summary>
		public float Bufc2 { get; private set; }

		/// <summary>
		/// Constant m
		/// </summary>
		public float Bufc3 { get; private set; }

		/// <summary>
		/// Constant PV
		/// </summary>
		public float PV { get; private set; }

		#endregion


		#region Protected members

		/// <summary>
		/// Set data from device
		/// </summary>
		/// <param name="data">data from device</param>
		/// <returns>operation status</returns>
		public override bool SetData(Byte[] data)
		{
			// Needs 24 bytes even though the last float read ends at offset 19; shorter input
			// leaves all values unchanged.
			if (data.Length >= 24)
			{
				// Offsets 4..7 are skipped; the floats are decoded with MSP430_2_IEE754 rather than
				// GetFloatValue.
				Bufc0 = MSP430_2_IEE754(data, 0);
				Bufc2 = MSP430_2_IEE754(data, 8);
				Bufc3 = MSP430_2_IEE754(data, 12);
				PV = MSP430_2_IEE754(data, 16);
				return true;
			}

			return false;
		}

		#endregion
	}
}
