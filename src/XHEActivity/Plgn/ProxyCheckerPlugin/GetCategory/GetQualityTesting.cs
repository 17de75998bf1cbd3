/*
 * Reads the current quality-testing setting from the shared checker helper as an int, with no
 * inputs. It pairs with SetQualityTesting, which writes the setting as text.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetQualityTesting))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetQualityTesting))]
    [LocalizedDisplayName("ActivityDisplayName_GetQualityTesting", typeof(GetQualityTesting))]
    [LocalizedDescription("ActivityDescription_GetQualityTesting", typeof(GetQualityTesting))]
    public sealed class GetQualityTesting : CodeActivity<int>
    {
        public GetQualityTesting()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetQualityTesting;
        }
        /// <summary>
        /// Each execution asks get_quality_testing afresh, so a change made by SetQualityTesting
        /// earlier in the workflow shows up here.
        /// </summary>
        protected override int Execute(CodeActivityContext context)
        {
            return get_quality_testing();
        }
    }
}
