/*
 * Reads or writes one parameter on an ApisDevice, reporting the outcome as a bool.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
    public interface IApisParameter
    {
        bool Read(ApisDevice apis);
        bool Write(ApisDevice apis);
    }
}
