/*
 * Handles proxy input that comes from a file path. Path is bound in the workflow, read at
 * execution, and handed to add_proxies_from_file, whose int return becomes the activity result.
 * The attributes register the activity with MEF and localize its designer labels.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxiesFromFile))]
    [LocalizedCategory("ActivityCategory_ProxyList", typeof(AddProxiesFromFile))]
    [LocalizedDisplayName("ActivityDisplayName_AddProxiesFromFile", typeof(AddProxiesFromFile))]
    [LocalizedDescription("ActivityDescription_AddProxiesFromFile", typeof(AddProxiesFromFile))]
    public sealed class AddProxiesFromFile : CodeActivity<int>
    {
        /// <summary>
        /// Because Path is required, it must be bound before the workflow validates. The string
        /// itself is not checked here, so an empty path reaches add_proxies_from_file as it is.
        /// </summary>
        [RequiredArgument]
        [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxiesFromFile))]
        [LocalizedCategory("Main", typeof(AddProxiesFromFile))]
        [LocalizedDisplayName("Path", typeof(AddProxiesFromFile))]
        [LocalizedDescription("Description_Path", typeof(AddProxiesFromFile))]
        public InArgument<string> Path { get; set; }

        public AddProxiesFromFile()
        {
            // The shown name is the plugin and activity resource strings joined by a colon.
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_AddProxiesFromFile;
        }

        protected override int Execute(CodeActivityContext context)
        {
            return Plgn_ProxyChecker.add_proxies_from_file(Path.Get(context));
        }
    }
}
