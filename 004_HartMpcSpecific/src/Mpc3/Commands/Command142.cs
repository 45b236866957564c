using Hart.Universal;

namespace Hart.MpcSpecific.Mpc3.Commands
{
	/// <summary>
	/// Command 142 with the alarm byte typed as the MPC3 alarm flags.
	/// </summary>
	public class Command142 : Hart.MpcSpecific.Commands.Command142
	{
		public Command142(Device device) : base(device)
		{
		}

		public new AlarmConfigFlags Alarms => (AlarmConfigFlags)base.Alarms;
	}
}
