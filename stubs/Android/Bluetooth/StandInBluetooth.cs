// Stand-in for the radio world around the phone (no Android API): the one remote Bluetooth device in
// range is the stand-in HART modem (StandIn.HartLoop.StandInModem) on its stand-in HART loop.
// Tests and the console reach the modem here, e.g. to press its power button.
using StandIn.HartLoop;

namespace Android.Bluetooth
{
	public static class StandInBluetooth
	{
		public const string ModemName = "HART BTM";

		/// <summary>
		/// The serial port profile, the one RFCOMM service the modem offers.
		/// </summary>
		internal const string SerialPortService = "00001101-0000-1000-8000-00805f9b34fb";

		public static StandInModem Modem { get; } = new StandInModem("00:06:66:4A:1C:5D", StandInLoop.Create());

		internal static string NameOf(string address)
		{
			return address == Modem.Address ? ModemName : null;
		}

		/// <summary>
		/// The device at the address when it is in range and on.
		/// </summary>
		internal static StandInModem Reach(string address)
		{
			return address == Modem.Address && Modem.IsOn ? Modem : null;
		}
	}
}
