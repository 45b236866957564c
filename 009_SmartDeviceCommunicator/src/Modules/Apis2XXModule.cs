/*
 * Registers the APIS2XX command runners and pages with Autofac, and exposes two of those pages as
 * IPlugin entries tagged with PluginMetadata. One ApisCommonData object is handed by name to the
 * pages that take it, so they share it. The external pages get factories that build a retrying
 * runner wrapped in a loop runner, in place of the container's default runners.
 */
using System;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Hart.TalbeRa;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Variables;
using SmartDeviceCommunicator.Pages.Functions.WriteProtect;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Modules
{
	public class Apis2XXModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			// Created once per Load rather than per resolve, so every page given this value gets
			// the same object for the container's lifetime.
			var apisCommonData = new ApisCommonData();
			
			// Defaults for pages that take runners from the container. With no lifetime set, each
			// dependency gets a new instance.
			builder.RegisterType<CommandsRunner>().As<ICommandsRunner>();
			builder.RegisterType<CustomSingleCommandRunner>().As<ISingleCommandRunner>();
			// Registered as their concrete types only, so ISingleCommandRunner still resolves to
			// CustomSingleCommandRunner.
			builder.RegisterType<NoErrorSingleCommandRunner>();
			builder.RegisterType<RetryErrorSingleCommandRunner>();

			builder.RegisterType<CommandsLoopRunner>();
			
			builder.RegisterType<ApisConfigurationFunctionPage>();
			// The name must match the constructor parameter exactly. Otherwise this value is
			// ignored and the container supplies that argument from its own registrations.
			builder.RegisterType<ApisFunctionsPage>().WithParameter("apisCommonData", apisCommonData);
			builder.RegisterType<WriteProtectPage>().WithParameter("apisCommonData", apisCommonData);
			// The first factory wraps a page in a RetryErrorSingleCommandRunner, and the second
			// wraps that runner in a CommandsLoopRunner. This page also receives the shared
			// ApisCommonData.
			builder.RegisterType<ExternalProcessMonitoringPage>()
				.WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
				.WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)))
				.WithParameter("apisCommonData", apisCommonData);
			// These pages repeat the monitoring page's runner factories but take no
			// ApisCommonData. A change to the runner chain must be made in each block.
			builder.RegisterType<ExternalFunctionsPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalAutotuningPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalHistoryPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalOnlineDiagPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalManualDiagPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalDynamicTestDiagPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalStaticTestDiagPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			builder.RegisterType<ExternalEventsDiagPage>()
			       .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
			       .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)));
			// The resolve call must supply a typed Device and INavigation. The delegate factory
			// passes them to the page and resolves its other constructor arguments from the
			// container.
			builder.Register((c, p) =>
			                 {
				                 var device = p.TypedAs<Device>();
				                 var navigation = p.TypedAs<INavigation>();
				                 return new ApisPlugin(c.Resolve<Func<Device, INavigation, ApisConfigurationFunctionPage>>().Invoke(device, navigation));
			                 }).As<IPlugin>()
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.APIS2XX))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.SpecificConfiguration))
			       .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));

			// Same pattern as the configuration plugin but with Priority 100 instead of 10. Both
			// plugins are limited to SupportedDevice.APIS2XX.
			builder.Register((c, p) => {
				var device = p.TypedAs<Device>();
				var navigation = p.TypedAs<INavigation>();
				return new ApisFunctionsPlugin(c.Resolve<Func<Device, INavigation, ApisFunctionsPage>>().Invoke(device, navigation));
			}).As<IPlugin>()
			 .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.APIS2XX))
			 .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.Functions))
			 .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 100));

			base.Load(builder);
		}
	}
}
