/*
 * Outcome of a command run, classed as error, warning or neither, with text.
 */
namespace Hart.CommandTransaction
{
    public interface ICommandStatus
    {
        bool IsError { get; }
        bool IsWarning { get; }
        string ToString();
    }
}
