/*
 * Reads the first six transmitter-specific status bytes of a Command48 reply. A 16-bit SSMod flag
 * word sits at offset 0. The burnout bytes follow at offsets 2 and 3, unfiltered then filtered,
 * and the fault bytes at offsets 4 and 5 in the same order.
 */
using Hart.Universal;
using Hart.Universal.Commands;

namespace Hart.MptSpecific.Extensions
{
	public static class StatusExtensions
	{
		public static SSModFlags GetSsMod(this Command48 command48)
		{
			return (SSModFlags)HartCommand.GetUInt16Value(command48.TransmitterSpecificStatus, 0);
		}

		public static SensorBurnouts GetSensorBurnouts(this Command48 command48)
		{
			return (SensorBurnouts)command48.TransmitterSpecificStatus[2];
		}

		public static SensorBurnouts GetSensorBurnoutsFiltered(this Command48 command48)
		{
			return (SensorBurnouts)command48.TransmitterSpecificStatus[3];
		}

		public static SensorFaults GetSensorFaults(this Command48 command48)
		{
			return (SensorFaults)command48.TransmitterSpecificStatus[4];
		}

		public static SensorFaults GetSensorFaultsFiltered(this Command48 command48)
		{
			return (SensorFaults)command48.TransmitterSpecificStatus[5];
		}
	}
}
