/*
 * Supplies command arrays to read and write alarm settings for a given modem and
 * Hart.Universal.Device. It also provides the alarms and output-configuration views, hooks for
 * when reading and writing end, and a validity check.
 */
using Hart.CommandTransaction;
using Hart.Universal;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public interface IAlarmsController
    {
        ICommand[] GetReadCommands(IModem modem, Hart.Universal.Device device);
        ICommand[] GetWriteCommands(IModem modem, Hart.Universal.Device device);
        void ReadEnds();
        View AlarmsView();
        View OutputConfigView();
        void WriteEnds();
        bool IsValid();
    }
}
