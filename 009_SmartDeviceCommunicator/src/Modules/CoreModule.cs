/*
 * Registers the app's core services and pages with Autofac: the modem, the command runners, the
 * function pages and three device plugins. SelectDevicePage is built from the IModem registration
 * plus factories for runners, the tabbed device page and the BtmConfig page, the last registered
 * in BtmModule. Each plugin is an IPlugin carrying PluginMetadata. It needs its Device, and for
 * Variables also an INavigation, passed as typed parameters when it is resolved.
 */
using System;
using Autofac;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.Identification;
using SmartDeviceCommunicator.Pages.Functions.Variables;
using SmartDeviceCommunicator.Pages.Functions.WriteProtect;
using SmartDeviceCommunicator.Pages.SelectDevice;
using SmartDeviceCommunicator.Pages.SelectModem;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Modules
{
    public class CoreModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<App>();

            builder
                .Register(ctx =>
                {
                    // The Bluetooth connection is fetched from Xamarin's DependencyService on
                    // every resolve, even in demo mode where it is discarded. DemoMode.Enabled is
                    // read at resolve time, not when the module loads.
                    var bluetoothConnection = DependencyService.Get<IBluetoothConnection>();
                    if (!DemoMode.Enabled)
                    {
                        IModem modem = bluetoothConnection;
                        return modem;
                    }
                    return DemoMode.Modem;
                }).As<IModem>();

            // SelectDevicePage is built by hand so it can mix container-made factories with an
            // inline one. The Func delegates are generated by Autofac and create a new instance on
            // each call.
            builder.Register(ctx =>
            {
                var modem = ctx.Resolve<IModem>();
                var bluetoothRunnerFactory = ctx.Resolve<Func<ISingleCommandRunner, ICommandsRunner>>();
                var devicePageFactory = ctx.Resolve<Func<Device, TabbedFunctionsPage>>();
                var btmConfigPageFactory = ctx.Resolve<Func<IModem, Pages.BtmConfig.BtmConfigPage>>();
                // The single-command runner factory always wraps the page in
                // NoErrorSingleCommandRunner, bypassing the CustomSingleCommandRunner registered
                // as ISingleCommandRunner. The commands-runner factory yields the CommandsRunner
                // registered below.
                var selectDevicePage = new SelectDevicePage(modem,
                                                            (page) => new NoErrorSingleCommandRunner(page),
                                                            bluetoothRunnerFactory,
                                                            devicePageFactory,
                                                            btmConfigPageFactory);
                return selectDevicePage;
            });
            builder.RegisterType<MainPage>();
            // CommandsRunner is the ICommandsRunner default; the generated Func factory passes its
            // runner argument into the constructor by type.
            builder.RegisterType<CommandsRunner>().As<ICommandsRunner>();
            builder.RegisterType<CustomSingleCommandRunner>().As<ISingleCommandRunner>();
            builder.RegisterType<NoErrorSingleCommandRunner>();

            builder.RegisterType<CommandsLoopRunner>();

            builder.RegisterType<Pages.CommandsRunning.CommandsRunningPage>();
            builder.RegisterType<TabbedFunctionsPage>(); 
            builder.RegisterType<VariablesPage>();
            // The named parameters must match the constructor's parameter names; a mismatch is
            // ignored and the container's own resolution applies. This page pairs
            // NoErrorSingleCommandRunner with CommandsLoopRunner.
            builder.RegisterType<ExternalVariablePage>()
                .WithParameter("singleCommandRunner", (Func<Page, ISingleCommandRunner>)((Page page) => new NoErrorSingleCommandRunner(page)))
                .WithParameter("commandsRunner", (Func<ISingleCommandRunner, ICommandsRunner>)((ISingleCommandRunner runner) => new CommandsLoopRunner(runner)));

            builder.RegisterType<Pages.Functions.Variables.CommonPracticeFunctionsPage>()
                .WithParameter("singleCommandRunner", (Func<Page, ISingleCommandRunner>)((Page page) => new NoErrorSingleCommandRunner(page)))
                .WithParameter("commandsRunner", (Func<ISingleCommandRunner, ICommandsRunner>)((ISingleCommandRunner runner) => new CommandsLoopRunner(runner)));

            // Same wiring as the pages above, except that commands run through CommandsRunner
            // rather than CommandsLoopRunner.
            builder.RegisterType<Pages.Functions.Msp1Specific.SelectedTransducerRegistersPage>()
                .WithParameter("singleCommandRunner", (Func<Page, ISingleCommandRunner>)((Page page) => new NoErrorSingleCommandRunner(page)))
                .WithParameter("commandsRunner", (Func<ISingleCommandRunner, ICommandsRunner>)((ISingleCommandRunner runner) => new CommandsRunner(runner)));

            builder.RegisterType<WriteProtectPage>();
            builder.RegisterType<IdentificationView>();
            builder.RegisterType<IdentificationModel>();
            builder.RegisterType<IdentificationViewModel>();

            // The caller must pass a Device at resolve time, which is forwarded to the page's
            // generated factory.
            builder.Register((c, p) =>
            {
                var device = p.TypedAs<Device>();

                var writeProtectPage = c.Resolve<Func<Device, WriteProtectPage>>().Invoke(device);
                return new WriteProtectPlugin(writeProtectPage);
            })
                .As<IPlugin>()
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    // Each WithMetadata call sets one PluginMetadata property: SupportedDevices,
                    // Name or Priority.
                    cfg.For(m => m.SupportedDevices, SupportedDevice.Generic);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.Name, AppResources.WriteProtect);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    // 1000 is the largest of the three plugin priorities here, against 1 for
                    // Variables and 0 for Identification.
                    cfg.For(m => m.Priority, 1000);
                });

            builder.Register((c, p) =>
            {
                var device = p.TypedAs<Device>();
                var navigation = p.TypedAs<INavigation>();

                // Both typed parameters are passed on in the order the Func<Device, INavigation,
                // VariablesPage> factory declares.
                var variablesPage = c.Resolve<Func<Device, INavigation, VariablesPage>>().Invoke(device, navigation);
                return new VariablesPlugin(variablesPage);
            })
                .As<IPlugin>()
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    // Variables is marked GenericWithoutApis, unlike the Generic marking of the
                    // other two plugins.
                    cfg.For(m => m.SupportedDevices, SupportedDevice.GenericWithoutApis);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.Name, AppResources.Variables);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.Priority, 1);
                });

            builder.Register((c, p) =>
            {
                var device = p.TypedAs<Device>();
                var idModel = c.Resolve<Func<Device, IdentificationModel>>().Invoke(device);
                // The view and view model are built directly around the same model instance handed
                // to the plugin, so the plugin and the view share that model.
                var idView = new IdentificationView(new IdentificationViewModel(idModel));
                return new IdentificationPlugin(idModel, idView);
            })
                .As<IPlugin>()
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.SupportedDevices, SupportedDevice.Generic);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.Name, AppResources.Identification);
                })
                .WithMetadata<PluginMetadata>(cfg =>
                {
                    cfg.For(m => m.Priority, 0);
                });

            base.Load(builder);
        }
    }
}
