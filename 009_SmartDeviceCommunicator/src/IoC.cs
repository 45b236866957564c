/*
 * Builds one Autofac container from all the app's registration modules on first use and keeps it
 * for the rest of the app's life.
 */
using Autofac;
using SmartDeviceCommunicator.Modules;

namespace SmartDeviceCommunicator
{
	public static class IoC
	{
		private static IContainer _container;
		public static void Build()
		{
			// Makes Build idempotent, so any later call keeps the first container.
			if (_container != null) return;

			var builder = new ContainerBuilder();
            // When two modules register the same service, Autofac resolves the registration made
            // last, so this order decides which one wins.
            builder.RegisterModule<CoreModule>();
            builder.RegisterModule<MpcModule>();
            builder.RegisterModule<MptModule>();
            builder.RegisterModule<MspModule>();
            builder.RegisterModule<Apis1XXModule>();
            builder.RegisterModule<Apis2XXModule>();
            builder.RegisterModule<BtmModule>();
            _container = builder.Build();
		}

		public static IContainer Container
		{
			get
			{
				// Reading Container is enough to trigger the build; calling Build first is
				// optional.
				if (_container == null)
				{
				    Build();
				}
				return _container;
			}
		}
	}
}
