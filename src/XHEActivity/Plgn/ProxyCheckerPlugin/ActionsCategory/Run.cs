using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ActionsCategory
{
    /// <summary>
    /// Starts the checker through the shared run helper as an activity with no arguments, exported
    /// via MEF.
    /// </summary>
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(Run))]
    [LocalizedCategory("ActivityCategory_Actions", typeof(Run))]
    [LocalizedDisplayName("ActivityDisplayName_Run", typeof(Run))]
    [LocalizedDescription("ActivityDescription_Run", typeof(Run))]
    public sealed class Run : CodeActivity<System.Threading.Tasks.Task<bool>>
    {
        public Run()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_Run;
        }
        protected override System.Threading.Tasks.Task<bool> Execute(CodeActivityContext context)
        {
            return run();
        }
    }
}
