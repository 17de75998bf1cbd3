/*
 * Saves proxies through Plgn_ProxyChecker.save_proxy from a workflow. Two string inputs are read
 * from the execution context and passed in order, and the bool return becomes the activity result.
 * MEF exports the class as an Activity, and attributes supply localized designer labels.
 */
using ProxyChecker.Work;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Properties.Resources;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory
{
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(SaveProxy))]
    [LocalizedCategory("ActivityCategory_ProxyList", typeof(SaveProxy))]
    [LocalizedDisplayName("ActivityDisplayName_SaveProxy", typeof(SaveProxy))]
    [LocalizedDescription("ActivityDescription_SaveProxy", typeof(SaveProxy))]
    public sealed class SaveProxy : CodeActivity<bool>
    {
        /// <summary>
        /// Path carries RequiredArgument, so validation fails if it is left unbound.
        /// </summary>
        [RequiredArgument]
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SaveProxy))]
        [LocalizedCategory("Main", typeof(SaveProxy))]
        [LocalizedDisplayName("Path", typeof(SaveProxy))]
        [LocalizedDescription("Description_Path", typeof(SaveProxy))]
        public InArgument<string> Path { get; set; }

        /// <summary>
        /// ParamProxy has no RequiredArgument, so the workflow validates even when it is not bound.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(SaveProxy))]
        [LocalizedCategory("Main", typeof(SaveProxy))]
        [LocalizedDisplayName("ParamProxy", typeof(SaveProxy))]
        [LocalizedDescription("Description_ParamProxy", typeof(SaveProxy))]
        public InArgument<string> ParamProxy { get; set; }

        public SaveProxy()
        {
            DisplayName = plugin_display_name + ":" + ActivityDisplayName_SaveProxy;
        }

        protected override bool Execute(CodeActivityContext context)
        {
            // The arguments go by position, Path first and then ParamProxy. Swapping them would
            // send the path as save_proxy's second parameter.
            return Plgn_ProxyChecker.save_proxy(Path.Get(context), ParamProxy.Get(context));
        }
    }
}
