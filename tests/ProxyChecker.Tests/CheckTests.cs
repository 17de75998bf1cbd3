/*
 * Runs whole checks through the plug-in's commands while local servers stand in for the outside
 * world and for proxies. Outside waits for the blacklist download before routing requests to its
 * server, whose request count the tests then assert exactly. Dispose removes the routing again.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ProxyChecker.Models.proxiesData;
using Xunit;

namespace ProxyChecker.Tests
{
    /// <summary>
    /// There is no outside network: the check's requests to outside servers (the geolocation) go
    /// through a server on 127.0.0.1 that the test names in http_proxy, which Mono honours.
    /// </summary>
    public sealed class CheckTests : PluginTest
    {
        /// <summary>
        /// A geolocation reply that reports success, unlike the "{}" reply that fails each pass.
        /// </summary>
        private const string Geolocation = "{\"country\":\"Testland\",\"status\":\"success\"}";

        public override void Dispose()
        {
            // Cleared first so no later request is routed to a server this test has already
            // disposed.
            Environment.SetEnvironmentVariable("http_proxy", null);
            base.Dispose();
        }

        private async Task<LocalServer> Outside(LocalServer server)
        {
            // Awaited before http_proxy is set, so the download's requests stay out of the count
            // the tests check.
            await Plgn_ProxyChecker_Object._CheckAlg.Download_blacklist_task;
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
            return server;
        }

        [Fact]
        public async Task RunSortsEveryProxyBadInQualityPasses()
        {
            // An empty answer fails each pass at the geolocation: one request a pass.
            using (var outside = await Outside(new LocalServer("{}")))
            {
                await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
                Assert.Equal("true", await Run("run"));
                // Two proxies, three passes each at the default quality, one request a pass: 6.
                Assert.Equal(6, outside.Requests);
                Assert.Equal("2", await Run("get_count_proxy", "param_proxy", "bad"));
                Assert.Equal("0", await Run("get_count_proxy", "param_proxy", "good"));
                // Failed proxies also count as non_anonym, none as non_post, and an unknown subset
                // name still counts 2.
                Assert.Equal("2", await Run("get_count_proxy", "param_proxy", "non_anonym"));
                Assert.Equal("0", await Run("get_count_proxy", "param_proxy", "non_post"));
                Assert.Equal("2", await Run("get_count_proxy", "param_proxy", "no_such_subset"));

                await Run("set_quality_testing", "quality", "1");
                Assert.Equal("true", await Run("run"));
                // Quality 1 means one pass a proxy: 2 more requests, 8 in all.
                Assert.Equal(8, outside.Requests);
                Assert.Equal("2", await Run("get_count_proxy", "param_proxy", "bad"));
                Assert.Equal(ProxiesData.Status.Stoped, ProxiesData.status);
            }
        }

        [Fact]
        public async Task StopEndsARunningCheck()
        {
            using (var outside = await Outside(LocalServer.Silent()))
            {
                await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
                var run = Run("run");
                // Waits up to 200 × 50 ms = 10 s until the silent server holds two requests, so
                // the check is running when stop comes.
                for (var i = 0; i < 200 && outside.Requests < 2; i++)
                    await Task.Delay(50);
                Assert.Equal(ProxiesData.Status.Run, ProxiesData.status);

                Assert.Equal("true", await Run("stop"));
                Assert.Equal(ProxiesData.Status.Stoped, ProxiesData.status);
                // The run task must end within 10 s of stop and still answer true.
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
                Assert.Equal("true", await run);
            }
        }

        [Fact]
        public async Task ProxyTimeoutBoundsTheSearchForTheScheme()
        {
            using (await Outside(new LocalServer(Geolocation)))
            using (var proxy = LocalServer.Silent())
            {
                // The silent proxy never answers, so only the 300 timeout ends each attempt: the
                // run must finish within 10 s, having reached the proxy, and sort it bad.
                Assert.Equal("true", await Run("set_proxy_timeout", "timeout", "300"));
                await Run("set_quality_testing", "quality", "1");
                await Run("add_proxies", "str_proxy", proxy.Address);
                var watch = Stopwatch.StartNew();
                Assert.Equal("true", await Run("run"));
                Assert.InRange(watch.ElapsedMilliseconds, 0, 10000);
                Assert.True(proxy.Requests > 0);
                Assert.Equal("1", await Run("get_count_proxy", "param_proxy", "bad"));
            }
        }

        [Fact]
        public async Task CheckFindsTheAnonymityInTheBundledDatabase()
        {
            using (await Outside(new LocalServer(Geolocation)))
            {
                // PUB in the bundled database is anonymous, DCH is not.
                await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128");
                await Run("set_quality_testing", "quality", "1");
                await Run("run");
                Assert.Equal("true", await Run("proxy_is_anonymous", "ip", "192.0.2.1:8080"));
                Assert.Equal("false", await Run("proxy_is_anonymous", "ip", "198.51.100.2:3128"));
                Assert.Equal("1", await Run("get_count_proxy", "param_proxy", "non_anonym"));
            }
        }
    }
}
