namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Implicit values 0, 1 and 2 in order Error, Warning, Ok.
    /// </summary>
    public enum DiagnosticStatusEnum
    {
        Error,
        Warning,
        Ok
    }

    /// <summary>
    /// Value for false result in diagnostic
    /// </summary>
    public enum DiagnosticFalseResultValue
    {
        Error,
        Warning
    }
}
