using System;
using Hart.Universal;

namespace Hart.MpcSpecific.Mpc5.Commands
{
	/// <summary>
	/// Command 141 with the alarm byte typed as the MPC5 alarm flags and Aifb0 as the output mode.
	/// </summary>
	public class Command141 : Hart.MpcSpecific.Commands.Command141
	{
		public Command141(Device device, AlarmConfigFlags alarms, Byte filtration, AIFBModeFlags aifb0, Byte aifb1)
			: base(device, (Byte)alarms, filtration, (Byte)aifb0, aifb1)
		{
		}

		public new AlarmConfigFlags Alarms => (AlarmConfigFlags)base.Alarms;

		public new AIFBModeFlags Aifb0 => (AIFBModeFlags)base.Aifb0;
	}
}
