/*
 * Picks one proxy through the shared checker helper and returns it as a string from a workflow
 * activity exported through MEF. Two string arguments are read from the context, the required N
 * and the optional ParamProxy. They are passed to get_proxy in that order, and the helper's string
 * becomes the result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetProxy))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetProxy))]
    [LocalizedDisplayName("ActivityDisplayName_GetProxy", typeof(GetProxy))]
    [LocalizedDescription("ActivityDescription_GetProxy", typeof(GetProxy))]
    public sealed class GetProxy : CodeActivity<string>
    {
        /// <summary>
        /// Required, so the activity fails validation if N is left unbound; it is taken as text,
        /// and any conversion is left to get_proxy.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(GetProxy))]
        [LocalizedCategory("Main", typeof(GetProxy))]
        [LocalizedDisplayName("N", typeof(GetProxy))]
        [LocalizedDescription("Description_N", typeof(GetProxy))]
        [RequiredArgument]
        public InArgument<string> N { get; set; }
        /// <summary>
        /// Not required, so ParamProxy may stay unbound while N must be set.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(GetProxy))]
        [LocalizedCategory("Main", typeof(GetProxy))]
        [LocalizedDisplayName("ParamProxy", typeof(GetProxy))]
        [LocalizedDescription("Description_ParamProxy", typeof(GetProxy))]
        public InArgument<string> ParamProxy { get; set; }
        public GetProxy()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetProxy;
        }
        protected override string Execute(CodeActivityContext context)
        {
            // N goes first and ParamProxy second; swapping the two would hand the helper the wrong
            // values without any compile error, since both are strings.
            return get_proxy(N.Get(context), ParamProxy.Get(context));
        }
    }
}
