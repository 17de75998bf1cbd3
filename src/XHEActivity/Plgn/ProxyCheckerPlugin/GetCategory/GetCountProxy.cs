/*
 * Reports a proxy count from the shared checker helper as an int-valued workflow activity exported
 * through MEF. The optional ParamProxy string is read from the context and forwarded to
 * get_count_proxy, whose return value becomes the activity's result.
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
    [LocalizedPluginDisplayName("plugin_display_name", typeof(GetCountProxy))]
    [LocalizedCategory("ActivityCategory_Get", typeof(GetCountProxy))]
    [LocalizedDisplayName("ActivityDisplayName_GetCountProxy", typeof(GetCountProxy))]
    [LocalizedDescription("ActivityDescription_GetCountProxy", typeof(GetCountProxy))]
    public sealed class GetCountProxy : CodeActivity<int>
    {
        /// <summary>
        /// No RequiredArgument here, so a workflow may leave ParamProxy unbound and still pass
        /// validation; whatever Get yields is forwarded unchanged.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(GetCountProxy))]
        [LocalizedCategory("Main", typeof(GetCountProxy))]
        [LocalizedDisplayName("ParamProxy", typeof(GetCountProxy))]
        [LocalizedDescription("Description_ParamProxy", typeof(GetCountProxy))]
        public InArgument<string> ParamProxy { get; set; }
        public GetCountProxy()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_GetCountProxy;
        }
        protected override int Execute(CodeActivityContext context)
        {
            return get_count_proxy(ParamProxy.Get(context));
        }
    }
}
