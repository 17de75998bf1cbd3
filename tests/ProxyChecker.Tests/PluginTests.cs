/*
 * Adding two space-separated proxies is expected to return "2", and get_count_proxy then reports
 * the same 2.
 */
using System.Threading.Tasks;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class PluginTests : PluginTest
    {
        [Fact]
        public async Task AddedProxiesAreCounted()
        {
            Assert.Equal("2", await Run("add_proxies", "str_proxy", "192.0.2.1:8080 198.51.100.2:3128"));
            Assert.Equal("2", await Run("get_count_proxy"));
        }
    }
}
