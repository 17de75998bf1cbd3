/*
 * Sets the server timeout in the shared checker helper from a workflow activity exported through
 * MEF. The required Timeout string is read from the context and handed to set_server_timeout,
 * whose bool becomes the result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetServerTimeout))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetServerTimeout))]
    [LocalizedDisplayName("ActivityDisplayName_SetServerTimeout", typeof(SetServerTimeout))]
    [LocalizedDescription("ActivityDescription_SetServerTimeout", typeof(SetServerTimeout))]
    public sealed class SetServerTimeout : CodeActivity<bool>
    {
        /// <summary>
        /// Text, while GetServerTimeout returns an int; no parsing happens in this activity, so the
        /// helper receives the string exactly as bound.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetServerTimeout))]
        [LocalizedCategory("Main", typeof(SetServerTimeout))]
        [LocalizedDisplayName("Timeout", typeof(SetServerTimeout))]
        [LocalizedDescription("Description_Timeout", typeof(SetServerTimeout))]
        [RequiredArgument]
        public InArgument<string> Timeout { get; set; }
        public SetServerTimeout()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetServerTimeout;
        }
        /// <summary>
        /// Kept apart from SetProxyTimeout: this activity calls set_server_timeout, although both
        /// activities name their argument Timeout.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_server_timeout(Timeout.Get(context));
        }
    }
}
