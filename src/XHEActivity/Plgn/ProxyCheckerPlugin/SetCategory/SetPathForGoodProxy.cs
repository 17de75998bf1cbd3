/*
 * Sets where good proxies are written by passing a path to the shared checker helper from a
 * workflow activity exported through MEF. The required Path string is read from the context and
 * handed to set_path_for_good_proxy. The helper's bool becomes the activity's result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetPathForGoodProxy))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetPathForGoodProxy))]
    [LocalizedDisplayName("ActivityDisplayName_SetPathForGoodProxy", typeof(SetPathForGoodProxy))]
    [LocalizedDescription("ActivityDescription_SetPathForGoodProxy", typeof(SetPathForGoodProxy))]
    public sealed class SetPathForGoodProxy : CodeActivity<bool>
    {
        /// <summary>
        /// Required, so validation refuses the activity while Path is unbound; the path text is not
        /// checked or normalised here.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetPathForGoodProxy))]
        [LocalizedCategory("Main", typeof(SetPathForGoodProxy))]
        [LocalizedDisplayName("Path", typeof(SetPathForGoodProxy))]
        [LocalizedDescription("Description_Path", typeof(SetPathForGoodProxy))]
        [RequiredArgument]
        public InArgument<string> Path { get; set; }
        public SetPathForGoodProxy()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetPathForGoodProxy;
        }
        /// <summary>
        /// The bool result is the helper's own answer; this activity adds no check of its own on
        /// the path.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_path_for_good_proxy(Path.Get(context));
        }
    }
}
