/*
 * Sends Command244's encoding, with the same layout choice, under command number 242.
 */
using Hart.Universal;

namespace Hart.DalnoRix.Commands.Mptx
{
	public class Command242 : Command244
	{
		public Command242(Device device, string userUnit, float shift, float ampl)
		: base(242, device, "Write user's unit name and rearrange coefficients", userUnit, shift, ampl)
		{
		}
	}
}
