using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Mpc3.Commands
{
	/// <summary>
	/// Command 141 with the alarm byte typed as the MPC3 alarm flags.
	/// </summary>
	public class Command141 : Hart.MpcSpecific.Commands.Command141
	{
		public Command141(Device device, AlarmConfigFlags alarms, Byte filtration, Byte aifb0, Byte aifb1)
			: base(device, (Byte)alarms, filtration, aifb0, aifb1)
		{
		}

		public new AlarmConfigFlags Alarms => (AlarmConfigFlags)base.Alarms;
	}
}
