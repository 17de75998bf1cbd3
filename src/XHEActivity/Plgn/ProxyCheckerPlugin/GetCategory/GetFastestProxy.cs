/*
 * Fetches the fastest proxy from the shared checker helper as a string-valued workflow activity
 * exported through MEF. The optional ParamProxy text is read from the context and passed to
 * get_fastest_proxy. The string the helper returns is the activity's result, with no reshaping
 * here.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetFastestProxy))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetFastestProxy))]
    [LocalizedDisplayName("ActivityDisplayName_GetFastestProxy", typeof(GetFastestProxy))]
    [LocalizedDescription("ActivityDescription_GetFastestProxy", typeof(GetFastestProxy))]
    public sealed class GetFastestProxy : CodeActivity<string>
    {
        /// <summary>
        /// Optional, unlike the Ip and Path arguments elsewhere: validation accepts the activity
        /// with this left unbound, and the value Get returns is passed on as is.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(GetFastestProxy))]
        [LocalizedCategory("Main", typeof(GetFastestProxy))]
        [LocalizedDisplayName("ParamProxy", typeof(GetFastestProxy))]
        [LocalizedDescription("Description_ParamProxy", typeof(GetFastestProxy))]
        public InArgument<string> ParamProxy { get; set; }
        public GetFastestProxy()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetFastestProxy;
        }
        protected override string Execute(CodeActivityContext context)
        {
            return get_fastest_proxy(ParamProxy.Get(context));
        }
    }
}
