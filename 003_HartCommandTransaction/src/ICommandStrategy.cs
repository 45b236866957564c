/*
 * Describes a command by number and description, producing and accepting its data bytes.
 */
namespace Hart.CommandTransaction
{
    public interface ICommandStrategy
    {
        byte CmdNo { get; }
        string Description { get; }
        byte[] GetData();
        bool SetData(byte[] data);
    }
}
