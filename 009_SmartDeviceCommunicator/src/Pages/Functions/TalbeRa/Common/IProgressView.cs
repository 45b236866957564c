/*
 * Progress display contract: status text, a start-to-end range, absolute and relative steps, begin
 * and end calls, and polling for an abort.
 */
namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common
{
    public interface IProgressView
    {
        void SetText(string text);
        void SetRange(int start, int end);
        bool IsAborting();
        void StepTo(int value);
        void Increment(int value);
        void Begin();
        void End();
    }
}
