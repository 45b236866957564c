using System;
using Hart.Universal;
using Hart.Universal.Tables;

namespace Hart.MpcSpecific.Mpc3.Commands
{
	/// <summary>
	/// Command which allow read operational limits of satic part of modules
	/// </summary>
	public class Command237 : HartCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Command237"/> class.
		/// </summary>
		/// <param name="device">Device</param>
		public Command237(Device device) : base(237, device, "Read operational limits")
		{

		}

		#endregion


		#region Public members

		/// <summary>
		/// Unit of max work pressure
		/// </summary>
		public UnitCodes MaxWorkPressureUnit { get; private set; }

		/// <summary>
		/// Max work pressure
		/// </summary>
		public float MaxWorkPressure { get; private set; }

		/// <summary>
		/// Unit of max work temperature
		/// </summary>
		public UnitCodes MaxWorkTemperatureUnit { get; private set; }

		/// <summary>
		/// Max work temperature
		/// </summary>
		public float MaxWorkTemperature { get; private set; }

		/// <summary>
		/// Unit of min work temperature
		/// </summary>
		public UnitCodes MinWorkTemperatureUnit { get; private set; }

		/// <summary>
		/// Min work temperature
		/// </summary>
		public float MinWorkTemperature { get; private set; }

		#endregion



		#region Protected members

		/// <summary>
		/// Set data from device
		/// </summary>
		/// <param name="data">data from device</param>
		/// <returns>operation status</returns>
		public override bool SetData(Byte[] data)
		{
			// The reply carries three unit-and-float groups of 5 bytes each, so 15 bytes is the
			// least that can be parsed; shorter input leaves all properties unchanged.
			if (data.Length < 15)
				return false;
			
			// Layout: unit at 0, float at 1..4; unit at 5, float at 6..9; unit at 10, float at
			// 11..14.
			MaxWorkPressureUnit = (UnitCodes)data[0];
			MaxWorkPressure = GetFloatValue(data, 1);
			MaxWorkTemperatureUnit = (UnitCodes)data[5];
			MaxWorkTemperature = GetFloatValue(data, 6);
			MinWorkTemperatureUnit = (UnitCodes)data[10];
			MinWorkTemperature = GetFloatValue(data, 11);
			
			return true;
		}

		#endregion
	}
}
