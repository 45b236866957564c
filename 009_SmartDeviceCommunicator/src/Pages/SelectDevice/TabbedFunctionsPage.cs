/*
 * Builds a tabbed device screen with one tab per plugin whose metadata matches the connected
 * device's type flags. Each tab page maps back to its plugin through a dictionary. On first
 * appearance, the read commands of all plugins run together in one modal. The Read and Write
 * toolbar buttons then act only on the plugin behind the selected tab, and notify its model only
 * when the modal reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Metadata;
using Hart.CommandTransaction;
using Hart.Universal;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Modules;
using SmartDeviceCommunicator.Pages.Base;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;
using Device = Hart.Universal.Device;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public class TabbedFunctionsPage : TabbedPage
    {
        readonly Func<IEnumerable<ICommand>, CommandsRunningPage> _commandsRunningPageFact;
        readonly Dictionary<Page, IPlugin> _pluginDict;
        /// <summary>
        /// Makes sure the combined initial read runs only once per page instance, even if the page
        /// appears again after a modal closes.
        /// </summary>
        volatile bool _executed;

        public TabbedFunctionsPage(Device device, IEnumerable<Meta<Func<Device, INavigation, IPlugin>, PluginMetadata>> plugins, Func<IEnumerable<ICommand>, CommandsRunningPage> commandsRunningPageFact)
        {
            _commandsRunningPageFact = commandsRunningPageFact;
            ToolbarItems.Add(new ToolbarItem(AppResources.Read, "read.png", OnRead) { Priority = 0 });
            ToolbarItems.Add(new ToolbarItem(AppResources.Write, "write.png", OnWrite) { Priority = 0 });
            FoundDevice foundDevice = new FoundDevice(device);
            Title = DemoMode.Enabled ? "DEMO: " + foundDevice.Type : AppResources.Device + ": " + foundDevice.Type;

            // Every device gets both generic flags. APIS devices then remove GenericWithoutApis,
            // so plugins that require that flag are hidden for them.
            SupportedDevice supportedType = SupportedDevice.Generic | SupportedDevice.GenericWithoutApis;
            if (device.IsMpt())
                supportedType |= SupportedDevice.Mpt;
            if (device.IsMpc5() || device.IsMpc3())
                supportedType |= SupportedDevice.Mpc;
            if (device.IsMsp1())
                supportedType |= SupportedDevice.Msp1;
            if (device.IsAPIS1XX())
            {
                supportedType |= SupportedDevice.APIS1XX;
                supportedType &= ~SupportedDevice.GenericWithoutApis;
            }
            if (device.IsAPIS2XX())
            {
                supportedType |= SupportedDevice.APIS2XX;
                supportedType &= ~SupportedDevice.GenericWithoutApis;
            }

            // HasFlag is true only when every bit of the plugin's required flags is present in
            // supportedType. For example, a plugin needing Mpt is dropped for a device without
            // Mpt. Each page is a new instance, so dictionary keys cannot collide.
            _pluginDict = plugins.Where(p => supportedType.HasFlag(p.Metadata.SupportedDevices)).OrderBy(a => a.Metadata.Priority)
                .Select(
                    m =>
                    {
                        // The plugin is given this page's Navigation, so it can push pages onto
                        // the same stack.
                        IPlugin plugin = m.Value(device, Navigation);
                        return new
                        {
                            page = CreatePage(plugin.Gui, m.Metadata.Name),
                            plugin
                        };
                    }).ToDictionary(a => a.page, a => a.plugin);
            foreach (var page in _pluginDict.Keys)
            {
                Children.Add(page);
            }
        }

        protected override async void OnAppearing()
        {
            if (!_executed)
            {
                _executed = true;
                // Flattens every plugin's read commands into one array, so a single modal runs
                // them all.
                var readCommands = _pluginDict.Select(p => p.Value).SelectMany(p => p.Model.GetReadCommands()).ToArray();
                CommandsRunningPage page = _commandsRunningPageFact(readCommands);
                // Every plugin is told the read finished only when the modal reports success, as
                // OnRead does.
                if (await page.ShowModalAsync<CommandsRunningPage, bool>())
                {
                    foreach (IPlugin plugin in _pluginDict.Values)
                    {
                        plugin.Model.ReadCommandsDone();
                    }
                }
            }
            // On first appearance, this runs only after the modal has closed, because of the await
            // above.
            base.OnAppearing();
        }

        async void OnRead()
        {
            // CurrentPage is null when no plugin matched, and then the button does nothing.
            // Otherwise it is one of the dictionary keys, because every child was added from
            // _pluginDict.
            if (CurrentPage != null)
            {
                BaseModel model = _pluginDict[CurrentPage].Model;
                var cmds = model.GetReadCommands();
                CommandsRunningPage page = _commandsRunningPageFact(cmds);
                if (await page.ShowModalAsync<CommandsRunningPage, bool>())
                {
                    model.ReadCommandsDone();
                }
            }
        }

        async void OnWrite()
        {
            if (CurrentPage != null)
            {
                BaseModel model = _pluginDict[CurrentPage].Model;
                // An invalid model sends nothing and shows no modal.
                if (model.IsValid())
                {
                    CommandsRunningPage page = _commandsRunningPageFact(model.GetWriteCommands());
                    if (await page.ShowModalAsync<CommandsRunningPage, bool>())
                    {
                        model.WriteCommandsDone();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the plugin's view in a page whose title, the plugin's metadata name, becomes the
        /// tab caption.
        /// </summary>
        static Page CreatePage(View view, string title)
        {
            return new ContentPage
            {
                Content = view,
                Title = title
            };
        }
    }
}
