/*
 * A XAML markup extension that looks up its Text as a key in the embedded AppResources resource
 * set. It returns the string for AppResources.Culture. When no translation exists, the key itself
 * is returned, so an untranslated entry still shows readable text.
 */
using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace SmartDeviceCommunicator
{
    /// <summary>
    /// ContentProperty makes Text the default property, so the key can be written positionally in
    /// XAML.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        ///<summary>
        /// The Resource Id which contains the translation
        ///</summary>
        private const string ResourceId = "SmartDeviceCommunicator.AppResources";

        ///<summary>
        /// The Resource is encapsuled in a Lazy to make it function in Multi Threaded Solutions well.
        ///</summary>
        private static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        ///<summary>
        /// The key which is used to search in the resources.
        ///</summary>
        public string Text { get; set; }

        /// <summary>
        /// Called by the XAML loader once per use of the extension; an unset Text yields an empty
        /// string.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            // When AppResources.Culture is null, ResourceManager uses the current UI culture.
            var translation = ResMgr.Value.GetString(Text, AppResources.Culture);
            // GetString returns null for an unknown key, which here falls back to showing the key.
            if (translation == null)
                translation = Text;

            return translation;
        }
    }
}
