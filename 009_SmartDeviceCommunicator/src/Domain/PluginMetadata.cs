/*
 * Autofac metadata attached to plugin registrations, giving the supported device, display name and
 * priority.
 */
namespace SmartDeviceCommunicator.Domain
{
    public class PluginMetadata
    {
        public SupportedDevice SupportedDevices { get; set; }

        public string Name { get; set; }

        public int Priority { get; set; }
    }
}
