/*
 * Wraps the blacklist lookup for a single IP as a workflow activity exported through MEF. Execute
 * reads the required Ip string from the context and returns whatever task proxy_in_blacklist hands
 * back.
 */
using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ActionsCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ProxyInBlacklist))]
    [LocalizedCategory("ActivityCategory_Actions", typeof(ProxyInBlacklist))]
    [LocalizedDisplayName("ActivityDisplayName_ProxyInBlacklist", typeof(ProxyInBlacklist))]
    [LocalizedDescription("ActivityDescription_ProxyInBlacklist", typeof(ProxyInBlacklist))]
    public sealed class ProxyInBlacklist : CodeActivity<System.Threading.Tasks.Task<bool>>
    {
        [LocalizedPluginDisplayName("plugin_display_name", typeof(ProxyInBlacklist))]
        [LocalizedCategory("Main", typeof(ProxyInBlacklist))]
        [LocalizedDisplayName("Ip", typeof(ProxyInBlacklist))]
        [LocalizedDescription("Description_Ip", typeof(ProxyInBlacklist))]
        [RequiredArgument]
        public InArgument<string> Ip { get; set; }
        public ProxyInBlacklist()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_ProxyInBlacklist;
        }
        /// <summary>
        /// Nothing is awaited here, so the blacklist answer may not be known yet when Execute
        /// returns.
        /// </summary>
        protected override System.Threading.Tasks.Task<bool> Execute(CodeActivityContext context)
        {
            return proxy_in_blacklist(Ip.Get(context));
        }
    }
}
