/*
 * Reads the current proxy timeout from the shared checker helper and returns it as an int, with no
 * inputs. It pairs with SetProxyTimeout, which takes the value as a string.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetProxyTimeout))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetProxyTimeout))]
    [LocalizedDisplayName("ActivityDisplayName_GetProxyTimeout", typeof(GetProxyTimeout))]
    [LocalizedDescription("ActivityDescription_GetProxyTimeout", typeof(GetProxyTimeout))]
    public sealed class GetProxyTimeout : CodeActivity<int>
    {
        public GetProxyTimeout()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetProxyTimeout;
        }
        /// <summary>
        /// The int comes straight from get_proxy_timeout on each run, with no caching on the
        /// activity.
        /// </summary>
        protected override int Execute(CodeActivityContext context)
        {
            return get_proxy_timeout();
        }
    }
}
