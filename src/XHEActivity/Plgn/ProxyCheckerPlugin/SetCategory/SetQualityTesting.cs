/*
 * Writes the quality-testing setting into the shared checker helper from a workflow activity
 * exported through MEF. The required Quality string is read from the context and passed to
 * set_quality_testing, and the helper's bool becomes the result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetQualityTesting))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetQualityTesting))]
    [LocalizedDisplayName("ActivityDisplayName_SetQualityTesting", typeof(SetQualityTesting))]
    [LocalizedDescription("ActivityDescription_SetQualityTesting", typeof(SetQualityTesting))]
    public sealed class SetQualityTesting : CodeActivity<bool>
    {
        /// <summary>
        /// A string here although GetQualityTesting reads the setting back as an int; this activity
        /// does no conversion, so the raw text reaches the helper.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetQualityTesting))]
        [LocalizedCategory("Main", typeof(SetQualityTesting))]
        [LocalizedDisplayName("Quality", typeof(SetQualityTesting))]
        [LocalizedDescription("Description_Quality", typeof(SetQualityTesting))]
        [RequiredArgument]
        public InArgument<string> Quality { get; set; }
        public SetQualityTesting()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetQualityTesting;
        }
        /// <summary>
        /// Whatever bool set_quality_testing returns is the activity's result, with nothing added
        /// or checked here.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_quality_testing(Quality.Get(context));
        }
    }
}
