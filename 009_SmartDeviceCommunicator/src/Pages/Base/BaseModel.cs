/*
 * Contract for a page's data model. It supplies the read and write command lists, checks its
 * fields, and is told when each batch of commands has finished.
 */
using System.Collections.Generic;
using Hart.CommandTransaction;

namespace SmartDeviceCommunicator.Pages.Base
{
    public abstract class BaseModel
    {
        public abstract IEnumerable<ICommand> GetReadCommands();
        public abstract IEnumerable<ICommand> GetWriteCommands();
        public abstract bool IsValid();
        public abstract void WriteCommandsDone();
        public abstract void ReadCommandsDone();
    }
}
