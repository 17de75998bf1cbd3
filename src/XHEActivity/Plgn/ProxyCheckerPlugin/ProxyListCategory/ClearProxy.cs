/*
 * Exposes Plgn_ProxyChecker.clear_proxy as a MEF-exported workflow activity with no inputs. It
 * returns that call's bool as its result.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ClearProxy))]
    [LocalizedCategory("ActivityCategory_ProxyList", typeof(ClearProxy))]
    [LocalizedDisplayName("ActivityDisplayName_ClearProxy", typeof(ClearProxy))]
    [LocalizedDescription("ActivityDescription_ClearProxy", typeof(ClearProxy))]
    public sealed class ClearProxy : CodeActivity<bool>
    {
        public ClearProxy()
        {
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_ClearProxy;
        }

        /// <summary>
        /// No argument is read from the context, so Execute only forwards the bool from
        /// clear_proxy.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return Plgn_ProxyChecker.clear_proxy();
        }
    }
}
