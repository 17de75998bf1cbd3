/*
 * Drives the plug-in's proxy-list commands through Run and compares the strings they return. Some
 * tests also read or change the static ProxiesData directly, or subscribe to its events, so
 * handlers are always removed before the test ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ProxyChecker.Models.proxiesData;
using ProxyChecker.Models.proxy;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class ProxyListTests : PluginTest
    {
        [Fact]
        public async Task AddProxiesFromFileFindsARelativeNameInTheScriptFolder()
        {
            // Four lines with one blank line and one repeat hold only two distinct proxies, so "2"
            // is expected. The relative name is resolved inside the script folder, and a missing
            // file returns "0" rather than throwing.
            File.WriteAllText(Path.Combine(ScriptFolder, "list.txt"), "192.0.2.1:8080\n\n198.51.100.2:3128\n192.0.2.1:8080\n");
            Assert.Equal("2", await Run("add_proxies_from_file", "path", "list.txt"));
            Assert.Equal("2", await Run("get_count_proxy"));
            Assert.Equal("0", await Run("add_proxies_from_file", "path", "missing.txt"));
        }

        [Fact]
        public async Task AddProxiesMergesDuplicatesAndReportsTheDroppedOnes()
        {
            var removed = new List<IXWebProxy>();
            void OnRemove(IXWebProxy x) => removed.Add(x);
            // ProxiesData is static, so the handler is removed in finally; otherwise it would stay
            // attached across later tests.
            ProxiesData.RemoveProxyEvent += OnRemove;
            try
            {
                // Double spaces and a newline both act as separators here. Four entries with one
                // repeat give 3 new proxies.
                Assert.Equal("3", await Run("add_proxies", "str_proxy", "192.0.2.1:8080  198.51.100.2:3128\n203.0.113.3:1080 192.0.2.1:8080"));
                // Re-adding an address already in the list still returns "1" while the count stays
                // at 3. Across both calls, exactly one removal is reported, for that address.
                Assert.Equal("1", await Run("add_proxies", "str_proxy", "192.0.2.1:8080"));
                Assert.Equal("3", await Run("get_count_proxy"));
                Assert.Equal("192.0.2.1:8080", Assert.Single(removed).IP);
            }
            finally
            {
                ProxiesData.RemoveProxyEvent -= OnRemove;
            }
        }

        [Fact]
        public async Task AddProxiesFromUrlParsesAServedPage()
        {
            // Two addresses sit inside table markup, and "1a2b3c4:80" is not shaped like an
            // address, so only two proxies are expected.
            using (var page = new LocalServer("<tr><td>192.0.2.1:8080</td></tr><tr><td>198.51.100.2:3128</td></tr>\nfoo 1a2b3c4:80"))
            {
                Assert.Equal("2", await Run("add_proxies_from_url", "url", page.Url));
                Assert.Equal("2", await Run("get_count_proxy"));
            }
            // The server is already disposed, and nothing is expected to listen on port 1, so a
            // failed download is expected to return "0".
            Assert.Equal("0", await Run("add_proxies_from_url", "url", "http://127.0.0.1:1/"));
        }

        [Fact]
        public async Task ClearProxyEmptiesTheList()
        {
            await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
            Assert.Equal("true", await Run("clear_proxy"));
            Assert.Equal("0", await Run("get_count_proxy"));
        }

        [Fact]
        public async Task SaveProxyWritesTheChosenSubset()
        {
            await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
            // The addresses come from reserved documentation ranges and are not expected to
            // answer, so after run both count as bad and none as good.
            await Run("set_quality_testing", "quality", "1");
            await Run("run");

            var all = Path.Combine(ScriptFolder, "all.txt");
            var bad = Path.Combine(ScriptFolder, "bad.txt");
            var good = Path.Combine(ScriptFolder, "good.txt");
            Assert.Equal("true", await Run("save_proxy", "path", all, "param_proxy", "all"));
            Assert.Equal("true", await Run("save_proxy", "path", bad, "param_proxy", "bad"));
            // With no good proxies, saving returns "false" and creates no file.
            Assert.Equal("false", await Run("save_proxy", "path", good, "param_proxy", "good"));
            // The lines are sorted first, because the order of the list is not part of what is
            // checked.
            Assert.Equal(new[] { "192.0.2.1:8080", "198.51.100.2:3128" }, File.ReadAllLines(all).OrderBy(x => x));
            Assert.Equal(2, File.ReadAllLines(bad).Length);
            Assert.False(File.Exists(good));

            // A proxy already in the file is not written again, and that counts as a failure.
            Assert.Equal("false", await Run("save_proxy", "path", all, "param_proxy", "all"));
            // The file still has exactly two lines, so the repeat write added nothing.
            Assert.Equal(2, File.ReadAllLines(all).Length);
        }

        [Fact]
        public async Task GetProxyCountsFromOne()
        {
            await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
            // Indexes start at 1; 3 is past the count, and 0 and a non-number are refused, all
            // giving null.
            var proxies = new[] { await Run("get_proxy", "n", "1"), await Run("get_proxy", "n", "2") };
            Assert.Equal(new[] { "192.0.2.1:8080", "198.51.100.2:3128" }, proxies.OrderBy(x => x));
            Assert.Null(await Run("get_proxy", "n", "3"));
            Assert.Null(await Run("get_proxy", "n", "0"));
            Assert.Null(await Run("get_proxy", "n", "first"));
        }

        [Fact]
        public async Task GetFastestProxyTakesTheShortestGetTime()
        {
            // An empty list gives an empty string here, where get_proxy gives null.
            Assert.Equal("", await Run("get_fastest_proxy"));
            await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128 203.0.113.3:1080");
            // Times are set directly on the static list instead of by a check; the smallest value,
            // 20, must win.
            foreach (var proxy in ProxiesData.Proxies)
                proxy.TimeConnectByGet = proxy.IP == "198.51.100.2:3128" ? 20 : 50;
            Assert.Equal("198.51.100.2:3128", await Run("get_fastest_proxy"));
        }
    }
}
