/*
 * Create routes codes with bit 7 set to CommunicationsError and the rest to CommandSpecificStatus,
 * using the given description only when it is non-empty.
 */
using System;
using Hart.CommandTransaction;

namespace Hart.Universal.Statuses
{
	public abstract class CommandStatus : ICommandStatus
	{
		public abstract bool IsError { get; }
		public abstract bool IsWarning { get; }


		public static CommandStatus Create(byte value, string description = null)
		{
			if((value & 128) == 128) return new CommunicationsError(value);

			if(String.IsNullOrEmpty(description)) return new CommandSpecificStatus(value);

			return new CommandSpecificStatus(value, description);
		}
	}
}
