/*
 * Represents a response code with bit 7 clear, the codes a command reports about its own handling.
 * IsError and IsWarning classify the value by fixed ranges. For example, 8 and 100 are warnings, 5
 * and 64 are errors, and 0 is neither. The description comes from the caller or from a built-in
 * table. Codes not in the table get a generic text that includes the number.
 */
using System;

namespace Hart.Universal.Statuses
{
	public class CommandSpecificStatus : CommandStatus
	{
		public CommandSpecificStatus(byte value) : this(value, GetDescription(value))
		{ }

		public CommandSpecificStatus(byte value, string description)
		{
			// Codes with bit 7 set are communication errors and belong to CommunicationsError.
			if((value & 128) != 0) throw new ArgumentException("value");

			Value = value;
			_description = description;
		}

		public byte Value { get; }

		public override bool IsWarning => (Value >= 24 && Value <= 27)
		                                  || (Value >= 96 && Value <= 111)
		                                  || Value == 8
		                                  || Value == 14
		                                  || Value == 30
		                                  || Value == 31
		                                  || (Value >= 112 && Value <= 127);

		public override bool IsError => (Value > 0 && Value <= 7)
		                                || (Value >= 16 && Value <= 23)
		                                || (Value >= 32 && Value <= 64)
		                                || (Value >= 9 && Value <= 13)
		                                || Value == 15
		                                || Value == 28
		                                || Value == 29
		                                || (Value >= 65 && Value <= 95);

		public static implicit operator byte(CommandSpecificStatus status)
		{
			return status.Value;
		}

		public override string ToString()
		{
			return _description;
		}

		/// <summary>
		/// The call does nothing unless value equals this status's own code.
		/// </summary>
		public void AddDescription(byte value, string description)
		{
			if(value == Value) _description = description;
		}

		private static string GetDescription(byte value)
		{
			switch(value)
			{
				case NoCommandSpecificError:
					return Resource.Status0Description;

				case InvalidSelection:
					return Resource.Status2Description;
				case PassedParameterTooLarge:
					return Resource.Status3Description;
				case PassedParameterTooSmall:
					return Resource.Status4Description;
				case TooFewDataBytesReceived:
					return Resource.Status5Description;
				case TransmitterSpecificCommandError:
					return Resource.Status6Description;
				case InWriteProtectMode:
					return Resource.Status7Description;
				case WarningUpdateFailure:
					return Resource.Status8Description;

				case AccessRestricted:
					return Resource.Status16Description;
				case Busy:
					return Resource.Status32Description;
				case CommandNotImplemented:
					return Resource.Status64Description;
				default:
					// For example, code 9 gives the undefined-error text followed by " (9)".
					return String.Format(Resource.UndefinedError + " ({0})", value);
			}
		}

		public const byte NoCommandSpecificError = 0;

		public const byte InvalidSelection = 2;
		public const byte PassedParameterTooLarge = 3;
		public const byte PassedParameterTooSmall = 4;
		public const byte TooFewDataBytesReceived = 5;
		public const byte TransmitterSpecificCommandError = 6;
		public const byte InWriteProtectMode = 7;
		public const byte WarningUpdateFailure = 8;

		public const byte AccessRestricted = 16;
		public const byte Busy = 32;
		public const byte CommandNotImplemented = 64;

		private string _description;
	}
}
