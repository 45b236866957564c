/*
 * Registers the BtmConfig page with Autofac; CoreModule's Func<IModem, BtmConfigPage> factory
 * depends on this registration.
 */
using Autofac;

namespace SmartDeviceCommunicator.Modules
{
    public class BtmModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<Pages.BtmConfig.BtmConfigPage>();
            base.Load(builder);
        }
    }
}
