/*
 * Registers with Autofac the command runners, the APIS pages and two plugins that expose those
 * pages for devices marked APIS1XX. A single ApisCommonData object is passed by name into the
 * functions, write-protect and external process monitoring pages, so those three pages share its
 * state. Each external page gets two factory delegates instead of runner objects: one builds a
 * RetryErrorSingleCommandRunner from a Page, the other wraps a single runner in a
 * CommandsLoopRunner. Each plugin is resolved with a Device and an INavigation passed as typed
 * parameters, and builds its page through an Autofac Func factory.
 */
using Autofac;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;
using SmartDeviceCommunicator.Pages.Functions.Variables;
using SmartDeviceCommunicator.Pages.Functions.WriteProtect;
using SmartDeviceCommunicator.Runner;
using System;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Modules
{
    public class Apis1XXModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Created once per Load call, not per resolve, so every page given this parameter
            // receives the same object, however many pages are created.
            ApisCommonData apisCommonData = new ApisCommonData();

            // No lifetime is set, so Autofac's default applies: each resolve creates a new runner.
            builder.RegisterType<CommandsRunner>().As<ICommandsRunner>();

            // CustomSingleCommandRunner is what ISingleCommandRunner resolves to; the next three
            // are registered only as their own concrete types, so they can be resolved by class
            // but never replace it behind the interface.
            builder.RegisterType<CustomSingleCommandRunner>().As<ISingleCommandRunner>();
            builder.RegisterType<NoErrorSingleCommandRunner>();
            builder.RegisterType<RetryErrorSingleCommandRunner>();
            builder.RegisterType<CommandsLoopRunner>();

            builder.RegisterType<ApisConfigurationFunctionPage>();
            // WithParameter matches the constructor parameter by its name, so renaming that
            // parameter in the page would make Autofac look for ApisCommonData in the container
            // instead of passing the shared one.
            builder.RegisterType<ApisFunctionsPage>().WithParameter("apisCommonData", apisCommonData);
            builder.RegisterType<WriteProtectPage>().WithParameter("apisCommonData", apisCommonData);

            // The factories call the constructors directly, bypassing the container. So the
            // registrations above do not apply to runners the page builds this way, and the page
            // chooses when and with which Page to create them.
            builder.RegisterType<ExternalProcessMonitoringPage>()
                .WithParameter("singleCommandRunner", new Func<Page, ISingleCommandRunner>(page => new RetryErrorSingleCommandRunner(page)))
                .WithParameter("commandsRunner", new Func<ISingleCommandRunner, ICommandsRunner>(runner => new CommandsLoopRunner(runner)))
                .WithParameter("apisCommonData", apisCommonData);

            // Same runner factories as the monitoring page, but without the shared ApisCommonData.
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

            // TypedAs throws when the caller passes no parameter of that type, so whoever resolves
            // IPlugin must supply both a Device and an INavigation. The Func is Autofac's
            // generated factory: it passes the two arguments into the page constructor by type.
            // The metadata marks this plugin for APIS1XX with priority 10.
            builder.Register((c, p) =>
            {
                Device device = p.TypedAs<Device>();
                INavigation navigation = p.TypedAs<INavigation>();

                return new ApisPlugin(c.Resolve<Func<Device, INavigation, ApisConfigurationFunctionPage>>().Invoke(device, navigation));
            }).As<IPlugin>()
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.APIS1XX))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.SpecificConfiguration))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));

            // Same shape as the plugin above, differing only in the page it wraps, its name and
            // priority 100.
            builder.Register((c, p) =>
            {
                Device device = p.TypedAs<Device>();
                INavigation navigation = p.TypedAs<INavigation>();

                return new ApisFunctionsPlugin(c.Resolve<Func<Device, INavigation, ApisFunctionsPage>>().Invoke(device, navigation));
            }).As<IPlugin>()
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.APIS1XX))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.Functions))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 100));

            base.Load(builder);
        }
    }
}
