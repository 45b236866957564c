namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
    /// <summary>
    /// Retry counts handed to SetAckPosition for the functions that name theirs.
    /// </summary>
    public static class AckPosFunctionEnum
    {
        public const int DynamicTest = 15;
    }
}
