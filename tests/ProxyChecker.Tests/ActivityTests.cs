/*
 * Runs the plug-in's activities the way the host does, through WorkflowInvoker, across the
 * proxy-list, get, set and action categories. Inputs are matched by property name, and results
 * come back typed, some as tasks to await. The tests also read the static ProxiesData lists
 * directly.
 */
using System.Activities;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ProxyChecker.Models.proxiesData;
using XHEActivity.Plgn.ProxyCheckerPlugin.ActionsCategory;
using XHEActivity.Plgn.ProxyCheckerPlugin.GetCategory;
using XHEActivity.Plgn.ProxyCheckerPlugin.ProxyListCategory;
using XHEActivity.Plgn.ProxyCheckerPlugin.SetCategory;
using Xunit;

namespace ProxyChecker.Tests
{
    /// <summary>
    /// The activities run as the host runs them, through WorkflowInvoker with named inputs.
    /// </summary>
    public sealed class ActivityTests : PluginTest
    {
        /// <summary>
        /// Takes name, value pairs, so the count must be even; each name must match an InArgument
        /// property, and a property left out keeps its value or gets an empty argument.
        /// </summary>
        private static T Invoke<T>(Activity<T> activity, params string[] namesAndValues)
        {
            var inputs = new Dictionary<string, object>();
            for (var i = 0; i < namesAndValues.Length; i += 2)
                inputs[namesAndValues[i]] = namesAndValues[i + 1];
            return WorkflowInvoker.Invoke(activity, inputs);
        }

        [Fact]
        public void ProxyListActivities()
        {
            // Two space-separated proxies give 2, the number added; the file's single line then
            // adds 1.
            Assert.Equal(2, Invoke(new AddProxies(), "StrProxy", "192.0.2.1:8080 198.51.100.2:3128"));
            var file = Path.Combine(ScriptFolder, "list.txt");
            File.WriteAllText(file, "203.0.113.3:1080\n");
            Assert.Equal(1, Invoke(new AddProxiesFromFile(), "Path", file));
            // Nothing is expected to answer on port 1 of the local host, so no proxies are added.
            Assert.Equal(0, Invoke(new AddProxiesFromUrl(), "Url", "http://127.0.0.1:1/"));

            var saved = Path.Combine(ScriptFolder, "saved.txt");
            // No check has run, so the good subset is empty and saving it gives false; the all
            // subset writes the three proxies added above, one line each.
            Assert.False(Invoke(new SaveProxy(), "Path", saved, "ParamProxy", "good"));
            Assert.True(Invoke(new SaveProxy(), "Path", saved, "ParamProxy", "all"));
            Assert.Equal(3, File.ReadAllLines(saved).Length);

            Assert.True(Invoke(new ClearProxy()));
            Assert.Empty(ProxiesData.Proxies);
        }

        [Fact]
        public void GetActivities()
        {
            Invoke(new AddProxies(), "StrProxy", "192.0.2.1:8080 198.51.100.2:3128");
            Assert.Equal(2, Invoke(new GetCountProxy(), "ParamProxy", "all"));
            Assert.Equal(0, Invoke(new GetCountProxy(), "ParamProxy", "bad"));
            // N counts from 1: 2 finds the second proxy in all but nothing in the empty bad
            // subset, and 3 is past the end of two.
            Assert.NotNull(Invoke(new GetProxy(), "N", "2", "ParamProxy", "all"));
            Assert.Null(Invoke(new GetProxy(), "N", "2", "ParamProxy", "bad"));
            Assert.Null(Invoke(new GetProxy(), "N", "3"));
            // An empty subset gives an empty string, not null; with no subset named, one of the
            // two added proxies comes back.
            Assert.Equal("", Invoke(new GetFastestProxy(), "ParamProxy", "good"));
            Assert.Contains(Invoke(new GetFastestProxy()), new[] { "192.0.2.1:8080", "198.51.100.2:3128" });

            Assert.Equal(3, Invoke(new GetQualityTesting()));
            Assert.StartsWith("Mozilla/5.0", Invoke(new GetUserAgentString()));
            Assert.Equal(30000, Invoke(new GetProxyTimeout()));
            Assert.Equal(30000, Invoke(new GetServerTimeout()));
            Assert.Equal("good_proxy.txt", Invoke(new GetPathForGoodProxy()));
            Assert.True(Invoke(new GetSaveGoodProxyToFile()));
        }

        [Fact]
        public void SetActivities()
        {
            // Each setter takes text and returns true; the getters below return it parsed, so "5"
            // reads back as 5 and "false" as false.
            Assert.True(Invoke(new SetQualityTesting(), "Quality", "5"));
            Assert.True(Invoke(new SetUserAgentString(), "UserAgent", "test agent"));
            Assert.True(Invoke(new SetProxyTimeout(), "Timeout", "1000"));
            Assert.True(Invoke(new SetServerTimeout(), "Timeout", "2000"));
            var path = Path.Combine(ScriptFolder, "good.txt");
            Assert.True(Invoke(new SetPathForGoodProxy(), "Path", path));
            Assert.True(Invoke(new SetSaveGoodProxyToFile(), "Save", "false"));

            Assert.Equal(5, Invoke(new GetQualityTesting()));
            Assert.Equal("test agent", Invoke(new GetUserAgentString()));
            Assert.Equal(1000, Invoke(new GetProxyTimeout()));
            Assert.Equal(2000, Invoke(new GetServerTimeout()));
            Assert.Equal(path, Invoke(new GetPathForGoodProxy()));
            Assert.False(Invoke(new GetSaveGoodProxyToFile()));
        }

        [Fact]
        public async Task ActionActivities()
        {
            // 8080 lies in the range 8000-8090, so allow accepts it and prohibit refuses it.
            Assert.True(Invoke(new IsValidByPortFilter(), "Ip", "192.0.2.1:8080", "PortFilter", "80;8000-8090", "Mode", "allow"));
            Assert.False(Invoke(new IsValidByPortFilter(), "Ip", "192.0.2.1:8080", "PortFilter", "80;8000-8090", "Mode", "prohibit"));

            Assert.True(await Invoke(new ProxyInBlacklist(), "Ip", "192.0.2.15:80"));
            Assert.False(await Invoke(new ProxyInBlacklist(), "Ip", "192.0.2.16:80"));
            Assert.False(Invoke(new ProxyIsAnonymous(), "Ip", "192.0.2.1:8080"));

            Invoke(new AddProxies(), "StrProxy", "192.0.2.1:8080 198.51.100.2:3128");
            // Quality 1 keeps the run to one pass; it returns true and leaves both proxies bad,
            // and Stop afterwards still returns true.
            Invoke(new SetQualityTesting(), "Quality", "1");
            Assert.True(await Invoke(new Run()));
            Assert.Equal(2, ProxiesData.BadProxies.Count);
            Assert.True(Invoke(new Stop()));
        }
    }
}
