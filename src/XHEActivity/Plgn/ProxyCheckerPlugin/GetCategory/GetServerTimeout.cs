/*
 * Returns the server timeout held by the shared checker helper as an int, taking no arguments. It
 * is the read side of SetServerTimeout, which takes its value as a string.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetServerTimeout))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetServerTimeout))]
    [LocalizedDisplayName("ActivityDisplayName_GetServerTimeout", typeof(GetServerTimeout))]
    [LocalizedDescription("ActivityDescription_GetServerTimeout", typeof(GetServerTimeout))]
    public sealed class GetServerTimeout : CodeActivity<int>
    {
        public GetServerTimeout()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetServerTimeout;
        }
        /// <summary>
        /// Nothing is stored on the activity; every run calls get_server_timeout again and returns
        /// its value.
        /// </summary>
        protected override int Execute(CodeActivityContext context)
        {
            return get_server_timeout();
        }
    }
}
