/*
 * Builds and interprets the command sequences that read, write, reset and query the two 60-record
 * user tables: Command148 for the output table and Command149 for the input table. The commands
 * take zero-based indexes; the write helpers use array order, and the read helpers enumerate a
 * one-based range of record numbers.
 * The reset and status helpers yield a single command with record 0. The sequences are lazy, so
 * each enumeration creates new command objects.
 */
namespace Hart.MptSpecific.Extensions
{
	using System.Collections.Generic;
	using System.Linq;
	using Hart.MptSpecific.Commands;
	using Hart.Universal;

	public static class UserTableExtensions
	{
		/// <summary>
		/// Points come out in enumeration order; each command's index is ignored.
		/// </summary>
		public static Point[] ToUserTable(this IEnumerable<Command148> commands)
		{
			return commands
				.Select(c => new Point(c.X, c.Y))
				.ToArray();
		}

		/// <summary>
		/// Overwrites only the slots that the commands name and leaves all other slots as they
		/// were.
		/// </summary>
		public static void UpdateFrom(this Point[] table, IEnumerable<Command148> commands)
		{
			foreach (Command148 cmd in commands)
			{
				table[cmd.Index] = new Point(cmd.X, cmd.Y);
			}
		}

		public static IEnumerable<Command148> ToWriteOutputTableCommands(this Point[] outputTable, Device device)
		{
			return outputTable
				.Select((point, i) => new Command148(
					device,
					UserTableOpCodes.Insert,
					(byte)i,
					point.X,
					point.Y));
		}

		public static IEnumerable<Command149> ToWriteInputTableCommands(this Point[] inputTable, Device device)
		{
			return inputTable
				.Select((point, i) => new Command149(
					device,
					UserTableOpCodes.Insert,
					(byte)i,
					point.X,
					point.Y));
		}

		public static IEnumerable<Command148> GetWriteOutputTableCommands(this Device device, Point[] outputTable)
		{
			return outputTable.ToWriteOutputTableCommands(device);
		}

		public static IEnumerable<Command149> GetWriteInputTableCommands(this Device device, Point[] inputTable)
		{
			return inputTable.ToWriteInputTableCommands(device);
		}

		/// <summary>
		/// With the defaults, records 1 through 60 are read. For example, fromIndex 11 with 10
		/// elements reads records 11 to 20.
		/// </summary>
		public static IEnumerable<Command148> GetReadOutputTableCommands(this Device device, int fromIndex = 1, int numberOfElements = 60)
		{
			return Enumerable
				.Range(fromIndex, numberOfElements)
				.Select(i => new Command148(
					device,
					UserTableOpCodes.Read,
					(byte)(i - 1),
					0,
					0));
		}

		public static IEnumerable<Command149> GetReadInputTableCommands(this Device device, int fromIndex = 1, int numberOfElements = 60)
		{
			return Enumerable
				.Range(fromIndex, numberOfElements)
				.Select(i => new Command149(
					device,
					UserTableOpCodes.Read,
					(byte)(i - 1),
					0,
					0));
		}

		public static IEnumerable<Command149> GetResetInputTableCommand(this Device device)
		{
			yield return new Command149(
				device,
				UserTableOpCodes.Reset,
				0,
				0,
				0);
		}

		/// <summary>
		/// The output table is reset with CvReset, while the input table is reset with Reset.
		/// </summary>
		public static IEnumerable<Command148> GetResetOutputTableCommand(this Device device)
		{
			yield return new Command148(
				device,
				UserTableOpCodes.CvReset,
				0,
				0,
				0);
		}

		/// <summary>
		/// Sends Nop with record 0 and zero point values.
		/// </summary>
		public static IEnumerable<Command149> GetStatusInputTableCommand(this Device device)
		{
			yield return new Command149(
				device,
				UserTableOpCodes.Nop,
				0,
				0,
				0);
		}

		public static IEnumerable<Command148> GetStatusOutputTableCommand(this Device device)
		{
			yield return new Command148(
				device,
				UserTableOpCodes.Nop,
				0,
				0,
				0);
		}
	}
}
