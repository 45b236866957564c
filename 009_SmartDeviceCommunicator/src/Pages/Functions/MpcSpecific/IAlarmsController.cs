/*
 * Contract for the alarms part of the MPC configuration page: it supplies the alarms and output
 * views, validates input, builds HART read and write command lists, and is told when they finish.
 */
using Hart.CommandTransaction;
using Hart.Universal;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.Functions.MpcSpecific
{
    public interface IAlarmsController
    {
        View AlarmsView();

        View OutputConfigView();

        bool IsValid();

        ICommand[] GetReadCommands(IModem modem, Device device);

        ICommand[] GetReadAlarmsCommands(IModem modem, Device device);

        ICommand[] GetWriteCommands(IModem modem, Device device);

        void ReadAlarmsEnds();
        void ReadEnds();

        void WriteAlarmsEnds(byte[] responseData);
        void WriteEnds();
    }
}
