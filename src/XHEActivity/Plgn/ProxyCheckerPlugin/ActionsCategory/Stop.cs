/*
 * Calls the shared stop helper from a workflow with no inputs and returns its bool synchronously.
 */
using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ActionsCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(Stop))]
    [LocalizedCategory("ActivityCategory_Actions", typeof(Stop))]
    [LocalizedDisplayName("ActivityDisplayName_Stop", typeof(Stop))]
    [LocalizedDescription("ActivityDescription_Stop", typeof(Stop))]
    public sealed class Stop : CodeActivity<bool>
    {
        public Stop()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_Stop;
        }
        protected override bool Execute(CodeActivityContext context)
        {
            return stop();
        }
    }
}
