/*
 * Lets a workflow pass proxy text to Plgn_ProxyChecker.add_proxies and get back its int return as
 * the activity result. The class is exported through MEF as an Activity, and resource-key
 * attributes supply its localized designer labels.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxies))]
    [LocalizedCategory("ActivityCategory_ProxyList", typeof(AddProxies))]
    [LocalizedDisplayName("ActivityDisplayName_AddProxies", typeof(AddProxies))]
    [LocalizedDescription("ActivityDescription_AddProxies", typeof(AddProxies))]
    public sealed class AddProxies : CodeActivity<int>
    {
        /// <summary>
        /// RequiredArgument makes workflow validation reject the activity when StrProxy is not
        /// bound, though the bound value can still be empty.
        /// </summary>
        [RequiredArgument]
        [LocalizedPluginDisplayName("plugin_display_name", typeof(AddProxies))]
        [LocalizedCategory("Main", typeof(AddProxies))]
        [LocalizedDisplayName("StrProxy", typeof(AddProxies))]
        [LocalizedDescription("Description_StrProxy", typeof(AddProxies))]
        public InArgument<string> StrProxy { get; set; }

        public AddProxies()
        {
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_AddProxies;
        }

        protected override int Execute(CodeActivityContext context)
        {
            // The argument is read from this execution's context and passed on unchanged, because
            // no parsing or checking happens here.
            return Plgn_ProxyChecker.add_proxies(StrProxy.Get(context));
        }
    }
}
