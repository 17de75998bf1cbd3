/*
 * Exposes a port-filter check as a Workflow Foundation activity that a host finds through its MEF
 * export. At run time the three string arguments Ip, PortFilter and Mode are read from the
 * execution context and passed, in that order, to the static is_valid_by_port_filter helper. The
 * helper's bool answer becomes the activity's result, and the activity object itself keeps no
 * state between runs.
 */
using System.Activities;
using System.ComponentModel;
using System.ComponentModel.Composition;
using ProxyChecker.Properties;
using XHEPluginsCommon.Attributes;
using static ProxyChecker.Work.Plgn_ProxyChecker;

namespace XHEActivity.Plgn.ProxyCheckerPlugin.ActionsCategory
{
    /// <summary>
    /// Exported under the Activity contract, so a MEF container that imports Activity picks this
    /// class up alongside the other plugin activities.
    /// </summary>
    [Export(typeof(Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(IsValidByPortFilter))]
    [LocalizedCategory("ActivityCategory_Actions", typeof(IsValidByPortFilter))]
    [LocalizedDisplayName("ActivityDisplayName_IsValidByPortFilter", typeof(IsValidByPortFilter))]
    [LocalizedDescription("ActivityDescription_IsValidByPortFilter", typeof(IsValidByPortFilter))]
    public sealed class IsValidByPortFilter : CodeActivity<bool>
    {
        /// <summary>
        /// RequiredArgument makes workflow validation reject any use of the activity that leaves Ip
        /// unbound, so Execute never runs without a binding for it.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(IsValidByPortFilter))]
        [LocalizedCategory("Main", typeof(IsValidByPortFilter))]
        [LocalizedDisplayName("Ip", typeof(IsValidByPortFilter))]
        [LocalizedDescription("Description_Ip", typeof(IsValidByPortFilter))]
        [RequiredArgument]
        public InArgument<string> Ip { get; set; }
        [LocalizedPluginDisplayName("plugin_display_name", typeof(IsValidByPortFilter))]
        [LocalizedCategory("Main", typeof(IsValidByPortFilter))]
        [LocalizedDisplayName("PortFilter", typeof(IsValidByPortFilter))]
        [LocalizedDescription("Description_PortFilter", typeof(IsValidByPortFilter))]
        [RequiredArgument]
        public InArgument<string> PortFilter { get; set; }
        [LocalizedPluginDisplayName("plugin_display_name", typeof(IsValidByPortFilter))]
        [LocalizedCategory("Main", typeof(IsValidByPortFilter))]
        [LocalizedDisplayName("Mode", typeof(IsValidByPortFilter))]
        [LocalizedDescription("Description_Mode", typeof(IsValidByPortFilter))]
        [RequiredArgument]
        public InArgument<string> Mode { get; set; }
        /// <summary>
        /// The display name is built once, here, from two resource strings joined by a colon; texts
        /// of ProxyChecker and IsValidByPortFilter would give ProxyChecker:IsValidByPortFilter.
        /// </summary>
        public IsValidByPortFilter()
        {
            DisplayName = Resources.plugin_display_name + ":" + Resources.ActivityDisplayName_IsValidByPortFilter;
        }
        protected override bool Execute(CodeActivityContext context)
        {
            // Order matters: the helper takes Ip first, then PortFilter, then Mode, all as raw
            // strings with no checks done here.
            return is_valid_by_port_filter(Ip.Get(context), PortFilter.Get(context), Mode.Get(context));
        }
    }
}
