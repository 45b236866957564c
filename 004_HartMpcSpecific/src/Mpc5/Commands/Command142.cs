using Hart.Universal;

namespace Hart.MpcSpecific.Mpc5.Commands
{
	/// <summary>
	/// Command 142 with the alarm byte typed as the MPC5 alarm flags and Aifb0 as the output mode.
	/// </summary>
	public class Command142 : Hart.MpcSpecific.Commands.Command142
	{
		public Command142(Device device) : base(device)
		{
		}

		public new AlarmConfigFlags Alarms => (AlarmConfigFlags)base.Alarms;

		public new AIFBModeFlags Aifb0 => (AIFBModeFlags)base.Aifb0;
	}
}
