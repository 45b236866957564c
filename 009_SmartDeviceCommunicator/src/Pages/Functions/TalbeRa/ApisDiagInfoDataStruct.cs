/*
 * One diagnostic row: a DiagnosticStatusEnum outcome plus text for the number, test name, test
 * result and tips.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{

    /// <summary>
    /// APIS diag info data
    /// </summary>
    public struct ApisDiagInfoDataStruct
    {
        public DiagnosticStatusEnum result;
        public string No;
        public string TestName;
        public string TestResult;
        public string Tips;
    }
}
