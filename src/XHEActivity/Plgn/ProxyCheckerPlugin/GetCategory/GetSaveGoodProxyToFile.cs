/*
 * Wraps Plgn_ProxyChecker.get_save_good_proxy_to_file as a MEF-exported workflow activity. It
 * takes no arguments, keeps no state, and returns that call's bool as its result.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.GetCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetSaveGoodProxyToFile))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetSaveGoodProxyToFile))]
    [LocalizedDisplayName("ActivityDisplayName_GetSaveGoodProxyToFile", typeof(GetSaveGoodProxyToFile))]
    [LocalizedDescription("ActivityDescription_GetSaveGoodProxyToFile", typeof(GetSaveGoodProxyToFile))]
    public sealed class GetSaveGoodProxyToFile : CodeActivity<bool>
    {
        public GetSaveGoodProxyToFile()
        {
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_GetSaveGoodProxyToFile;
        }

        /// <summary>
        /// Nothing is read from the context, so Execute only forwards the value that
        /// get_save_good_proxy_to_file returns on each run.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return Plgn_ProxyChecker.get_save_good_proxy_to_file();
        }
    }
}
