/*
 * Registers two Autofac plugins for SupportedDevice.Msp1. Each builds its page through a delegate
 * factory that takes the typed Device and INavigation parameters of the resolve call. Both plugins
 * carry Priority 10, so the metadata alone does not tell them apart by priority.
 */
using System;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.Msp1Specific;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Modules
{
	public class MspModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{

			builder.RegisterType<MspDeviceVariablesConfigPage>();
			// This plugin's name is the literal "Device Variables", so it is not taken from
			// AppResources like the other plugin names.
			builder.Register((c, p) =>
			                 {
				                 var device = p.TypedAs<Device>();
				                 var navigation = p.TypedAs<INavigation>();
				                 return new MspDeviceVariablesPlugin(c.Resolve<Func<Device, INavigation, MspDeviceVariablesConfigPage>>().Invoke(device, navigation));
			                 }).As<IPlugin>()
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.Msp1))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, "Device Variables"))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));


			builder.RegisterType<MspConfigurationFunctionPage>();
			// Same construction as the variables plugin, but it builds
			// MspConfigurationFunctionPage and uses the shared SpecificConfiguration name.
			builder.Register((c, p) =>
			                 {
				                 var device = p.TypedAs<Device>();
				                 var navigation = p.TypedAs<INavigation>();
				                 return new MspPlugin(c.Resolve<Func<Device, INavigation, MspConfigurationFunctionPage>>().Invoke(device, navigation));
			                 }).As<IPlugin>()
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.Msp1))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.SpecificConfiguration))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));

			base.Load(builder);
		}
	}
}
