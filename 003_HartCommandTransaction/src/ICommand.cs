/*
 * Common contract for an executable command: description, outcome status, and execution.
 */
namespace Hart.CommandTransaction
{
    public interface ICommand
    {
        string Description { get; }
        ICommandStatus Status { get; }
        void Execute();
    }
}
