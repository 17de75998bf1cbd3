/*
 * Returns the user agent text held by the shared checker helper, with no inputs. It reads back
 * what SetUserAgentString passes in, through the same static helper class.
 */
using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.GetCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetUserAgentString))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetUserAgentString))]
    [LocalizedDisplayName("ActivityDisplayName_GetUserAgentString", typeof(GetUserAgentString))]
    [LocalizedDescription("ActivityDescription_GetUserAgentString", typeof(GetUserAgentString))]
    public sealed class GetUserAgentString : CodeActivity<string>
    {
        public GetUserAgentString()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetUserAgentString;
        }
        /// <summary>
        /// The string comes from get_user_agent_string on each execution and is returned without
        /// any change.
        /// </summary>
        protected override string Execute(CodeActivityContext context)
        {
            return get_user_agent_string();
        }
    }
}
