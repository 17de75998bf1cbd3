/*
 * Turns the anonymity check for one IP into a synchronous workflow activity, found through the MEF
 * Activity export. The required Ip string is read from the current execution context and passed
 * straight to proxy_is_anonymous. Its bool is the activity's result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ProxyIsAnonymous))]
    [LocalizedCategory("ActivityCategory_Actions", typeof(ProxyIsAnonymous))]
    [LocalizedDisplayName("ActivityDisplayName_ProxyIsAnonymous", typeof(ProxyIsAnonymous))]
    [LocalizedDescription("ActivityDescription_ProxyIsAnonymous", typeof(ProxyIsAnonymous))]
    public sealed class ProxyIsAnonymous : CodeActivity<bool>
    {
        /// <summary>
        /// Required, so an unbound Ip fails validation before Execute can run; the text itself is
        /// not checked here, so empty or malformed values reach the helper as given.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(ProxyIsAnonymous))]
        [LocalizedCategory("Main", typeof(ProxyIsAnonymous))]
        [LocalizedDisplayName("Ip", typeof(ProxyIsAnonymous))]
        [LocalizedDescription("Description_Ip", typeof(ProxyIsAnonymous))]
        [RequiredArgument]
        public InArgument<string> Ip { get; set; }
        public ProxyIsAnonymous()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_ProxyIsAnonymous;
        }
        protected override bool Execute(CodeActivityContext context)
        {
            return proxy_is_anonymous(Ip.Get(context));
        }
    }
}
