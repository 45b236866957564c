/*
 * Registers with Autofac the Mpt models, view models and page view, and a factory that turns one
 * Device into one IPlugin. The factory uses Autofac's generated Func factories to build the
 * additional-parameters model and the alarms model for the given device first, then the MptModel
 * that takes both. Every view model and the MptPageView are then created with new around those
 * three model instances, so all pages of one plugin read and write the same models.
 */
using Autofac;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages.Functions.MptSpecific;


namespace SmartDeviceCommunicator.Modules
{
    public class MptModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AdditionalParametersModel>();
            builder.RegisterType<AlarmsModel>();
            builder.RegisterType<MptModel>();
            builder.RegisterType<InputTypeViewModel>();
            builder.RegisterType<SensorTypeViewModel>();
            builder.RegisterType<InputRangeViewModel>();
            builder.RegisterType<SensorConnectionViewModel>();
            builder.RegisterType<ConnectionChartViewModel>();
            builder.RegisterType<AdditionalParametersViewModel>();
            builder.RegisterType<AlarmsViewModel>();
            builder.RegisterType<MeasureTypeViewModel>();
            builder.RegisterType<MptPageView>();
            // A caller resolving IPlugin must pass a Device as a typed parameter, because
            // TypedAs<Device> looks it up here. The registration carries PluginMetadata naming
            // SupportedDevice.Mpt, the localized SpecificConfiguration title and priority 10.
            builder.Register((c, p) =>
            {
                var dev = p.TypedAs<Device>();

                // Autofac builds these delegates itself and passes each argument to the
                // constructor parameter of the matching type.
                var modelFactory = c.Resolve<System.Func<Device, AdditionalParametersModel, AlarmsModel, MptModel>>();
                var additionalModelFactory = c.Resolve<System.Func<Device, AdditionalParametersModel>>();
                var alarmsModelFactory = c.Resolve<System.Func<Device, AlarmsModel>>();

                var additionalModel = additionalModelFactory(dev);
                var alarmsModel = alarmsModelFactory(dev);
                // The order is fixed: MptModel receives the two sub-models, so they must exist
                // before it is built.
                var model = modelFactory(dev, additionalModel, alarmsModel);

                
                // These are built with new rather than resolved, so each view model wraps this
                // exact model and not a separately resolved one.
                var inputTypeViewModel = new InputTypeViewModel(model);
                var sensorTypeViewModel = new SensorTypeViewModel(model);
                var inputRangeViewModel = new InputRangeViewModel(model);
                var sensorConnectionViewModel = new SensorConnectionViewModel(model);
                var sensorChartViewModel = new ConnectionChartViewModel(model);
                var additionalParametersViewModel = new AdditionalParametersViewModel(additionalModel);
                var alarmsParametersViewModel = new AlarmsViewModel(alarmsModel);
                var measureTypeViewModel = new MeasureTypeViewModel(model);

                var pageView = new MptPageView(inputTypeViewModel, sensorTypeViewModel, inputRangeViewModel, sensorConnectionViewModel, sensorChartViewModel, additionalParametersViewModel, alarmsParametersViewModel, measureTypeViewModel);

                var plugin = new MptPlugin(model, pageView);


                return plugin;
            }).As<IPlugin>()
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.SupportedDevices, SupportedDevice.Mpt))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Name, AppResources.SpecificConfiguration))
            .WithMetadata<PluginMetadata>(cfg => cfg.For(m => m.Priority, 10));
            base.Load(builder);
        }
    }
}
