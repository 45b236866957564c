// Stands in for Android.Bluetooth.State: the adapter's power states, as BluetoothAdapter.ExtraState
// carries them in the state-changed broadcast.
namespace Android.Bluetooth
{
	public enum State
	{
		Off = 10,
		TurningOn = 11,
		On = 12,
		TurningOff = 13
	}
}
