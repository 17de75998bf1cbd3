/*
 * Sets the user agent text in the shared checker helper from a workflow activity exported through
 * MEF. The required UserAgent string is read from the context and passed to set_user_agent_string.
 * The helper's bool is the activity's result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetUserAgentString))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetUserAgentString))]
    [LocalizedDisplayName("ActivityDisplayName_SetUserAgentString", typeof(SetUserAgentString))]
    [LocalizedDescription("ActivityDescription_SetUserAgentString", typeof(SetUserAgentString))]
    public sealed class SetUserAgentString : CodeActivity<bool>
    {
        /// <summary>
        /// Required, so an unbound UserAgent fails validation; its text is not trimmed or checked
        /// here before it reaches the helper.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetUserAgentString))]
        [LocalizedCategory("Main", typeof(SetUserAgentString))]
        [LocalizedDisplayName("UserAgent", typeof(SetUserAgentString))]
        [LocalizedDescription("Description_UserAgent", typeof(SetUserAgentString))]
        [RequiredArgument]
        public InArgument<string> UserAgent { get; set; }
        public SetUserAgentString()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetUserAgentString;
        }
        /// <summary>
        /// GetUserAgentString reads back the value set here, through the same static helper class.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_user_agent_string(UserAgent.Get(context));
        }
    }
}
