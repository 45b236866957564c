/*
 * Decodes replies exactly as Command245 does, under command number 243.
 */
using Hart.Universal;

namespace Hart.DalnoRix.Commands.Mptx
{
	public class Command243 : Command245
	{
		public Command243(Device device)
		: base(243, device, "Read user's unit name and rearrange coefficients")
		{
		}
	}
}
