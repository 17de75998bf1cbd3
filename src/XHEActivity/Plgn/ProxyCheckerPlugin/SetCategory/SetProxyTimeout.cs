/*
 * Sets the proxy timeout in the shared checker helper from a workflow activity exported through
 * MEF. The required Timeout argument is read from the context as text and passed to
 * set_proxy_timeout. The helper's bool is the activity's result.
 */
using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.SetCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetProxyTimeout))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetProxyTimeout))]
    [LocalizedDisplayName("ActivityDisplayName_SetProxyTimeout", typeof(SetProxyTimeout))]
    [LocalizedDescription("ActivityDescription_SetProxyTimeout", typeof(SetProxyTimeout))]
    public sealed class SetProxyTimeout : CodeActivity<bool>
    {
        /// <summary>
        /// Taken as a string even though GetProxyTimeout returns an int, so any parsing happens in
        /// set_proxy_timeout and not in this activity.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetProxyTimeout))]
        [LocalizedCategory("Main", typeof(SetProxyTimeout))]
        [LocalizedDisplayName("Timeout", typeof(SetProxyTimeout))]
        [LocalizedDescription("Description_Timeout", typeof(SetProxyTimeout))]
        [RequiredArgument]
        public InArgument<string> Timeout { get; set; }
        public SetProxyTimeout()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetProxyTimeout;
        }
        /// <summary>
        /// The activity does no parsing of its own; the helper's bool answer is passed straight
        /// back as the result.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_proxy_timeout(Timeout.Get(context));
        }
    }
}
