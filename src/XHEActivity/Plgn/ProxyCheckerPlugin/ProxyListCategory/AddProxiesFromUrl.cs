/*
 * Handles proxy input that comes from a URL. Url is bound in the workflow, read from the execution
 * context, and passed to add_proxies_from_url, whose int return becomes the activity result. MEF
 * exports the class as an Activity, and resource keys label it in the designer.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxiesFromUrl))]
    [LocalizedCategory("ActivityCategory_ProxyList", typeof(AddProxiesFromUrl))]
    [LocalizedDisplayName("ActivityDisplayName_AddProxiesFromUrl", typeof(AddProxiesFromUrl))]
    [LocalizedDescription("ActivityDescription_AddProxiesFromUrl", typeof(AddProxiesFromUrl))]
    public sealed class AddProxiesFromUrl : CodeActivity<int>
    {
        /// <summary>
        /// RequiredArgument makes validation fail when Url is left unbound. The text of the URL is
        /// not examined in this class.
        /// </summary>
        [RequiredArgument]
        [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxiesFromUrl))]
        [LocalizedCategory("Main", typeof(AddProxiesFromUrl))]
        [LocalizedDisplayName("Url", typeof(AddProxiesFromUrl))]
        [LocalizedDescription("Description_Url", typeof(AddProxiesFromUrl))]
        public InArgument<string> Url { get; set; }

        public AddProxiesFromUrl()
        {
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_AddProxiesFromUrl;
        }

        protected override int Execute(CodeActivityContext context)
        {
            // Any exception from add_proxies_from_url is not caught here, so it leaves Execute.
            return Plgn_ProxyChecker.add_proxies_from_url(Url.Get(context));
        }
    }
}
