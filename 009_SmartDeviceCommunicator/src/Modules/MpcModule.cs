/*
 * Registers with Autofac an alarms controller chosen by device model, plus a configuration plugin
 * for SupportedDevice.Mpc.
 */
using System;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.MpcSpecific;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Modules
{
	public class MpcModule : Module
	{

		protected override void Load(ContainerBuilder builder)
		{
			// Chosen per resolve from the Device parameter: IsMpc5() true gives
			// AlarmsControllerMpc5, anything else AlarmsControllerMpc3. The cast gives both
			// branches of the conditional a common type.
			builder.Register((c,p)=>
			                 {
				                 var device = p.TypedAs<Device>();
				                 return device.IsMpc5() ? (IAlarmsController)new AlarmsControllerMpc5(device)
					                        : new AlarmsControllerMpc3(device);
			                 }).As<IAlarmsController>();

			builder.RegisterType<MpcConfigurationFunctionPage>();
			// The Device and INavigation resolve parameters are forwarded to the delegate factory
			// that builds the page.
			builder.Register((c, p) =>
			                 {
				                 var device = p.TypedAs<Device>();
				                 var navigation = p.TypedAs<INavigation>();
				                 return new MpcPlugin(c.Resolve<Func<Device, INavigation, MpcConfigurationFunctionPage>>().Invoke(device, navigation));
			                 }).As<IPlugin>()
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.Mpc))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.SpecificConfiguration))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));

			base.Load(builder);
		}
	}
}
