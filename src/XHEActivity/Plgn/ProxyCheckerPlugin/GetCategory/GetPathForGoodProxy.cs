/*
 * Exposes one proxy-checker query as a workflow activity. MEF exports it as an Activity so a host
 * can find it. Execute returns the string from Plgn_ProxyChecker.get_path_for_good_proxy as the
 * activity result.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.GetCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetPathForGoodProxy))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetPathForGoodProxy))]
    [LocalizedDisplayName("ActivityDisplayName_GetPathForGoodProxy", typeof(GetPathForGoodProxy))]
    [LocalizedDescription("ActivityDescription_GetPathForGoodProxy", typeof(GetPathForGoodProxy))]
    public sealed class GetPathForGoodProxy : CodeActivity<string>
    {
        public GetPathForGoodProxy()
        {
            // The display name joins two resource strings with a colon, so a plugin text "P" and
            // an activity text "G" would show as "P:G".
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_GetPathForGoodProxy;
        }

        protected override string Execute(CodeActivityContext context)
        {
            return Plgn_ProxyChecker.get_path_for_good_proxy();
        }
    }
}
