/*
 * Turns saving of good proxies to a file on or off through the shared checker helper, from a
 * workflow activity exported through MEF. The required Save argument is read as a string and
 * handed to set_save_good_proxy_to_file. The helper's bool is returned as the result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SetSaveGoodProxyToFile))]
    [LocalizedCategory("ActivityCategory_Set", typeof(SetSaveGoodProxyToFile))]
    [LocalizedDisplayName("ActivityDisplayName_SetSaveGoodProxyToFile", typeof(SetSaveGoodProxyToFile))]
    [LocalizedDescription("ActivityDescription_SetSaveGoodProxyToFile", typeof(SetSaveGoodProxyToFile))]
    public sealed class SetSaveGoodProxyToFile : CodeActivity<bool>
    {
        /// <summary>
        /// A string rather than a bool, so how its text is read is up to the helper; this activity
        /// passes it on as given, whether empty or not.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SetSaveGoodProxyToFile))]
        [LocalizedCategory("Main", typeof(SetSaveGoodProxyToFile))]
        [LocalizedDisplayName("Save", typeof(SetSaveGoodProxyToFile))]
        [LocalizedDescription("Description_Save", typeof(SetSaveGoodProxyToFile))]
        [RequiredArgument]
        public InArgument<string> Save { get; set; }
        public SetSaveGoodProxyToFile()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_SetSaveGoodProxyToFile;
        }
        /// <summary>
        /// The bool returned is the helper's answer, not the Save value that was passed in.
        /// </summary>
        protected override bool Execute(CodeActivityContext context)
        {
            return set_save_good_proxy_to_file(Save.Get(context));
        }
    }
}
