/*
 * Exercises the filter commands with no check run: the blacklist lookup with and without a port,
 * the port filter's single ports and ranges in both modes, and the anonymity answer for a listed
 * and an unlisted IP.
 */
using System.Threading.Tasks;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class FilterTests : PluginTest
    {
        [Fact]
        public async Task BlacklistHoldsBothBundledLists()
        {
            // 192.0.2.15 is in blacklist1, 198.51.100.66 in blacklist2 (after its header).
            Assert.Equal("true", await Run("proxy_in_blacklist", "ip", "192.0.2.15"));
            // A trailing port doesn't change the answer; the address before it is looked up.
            Assert.Equal("true", await Run("proxy_in_blacklist", "ip", "192.0.2.15:3128"));
            Assert.Equal("true", await Run("proxy_in_blacklist", "ip", "198.51.100.66:8080"));
            Assert.Equal("true", await Run("proxy_in_blacklist", "ip", "198.51.100.66"));
            Assert.Equal("false", await Run("proxy_in_blacklist", "ip", "192.0.2.16:3128"));
        }

        [Fact]
        public async Task PortFilterAllowsOrProhibitsPortsAndRanges()
        {
            const string ports = "80;8000-8090";
            // The filter holds port 80 and the range 8000-8090, ends included: 8090 passes, 8091
            // does not.
            Assert.Equal("true", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:80", "port_filter", ports, "mode", "allow"));
            Assert.Equal("true", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:8090", "port_filter", ports, "mode", "allow"));
            Assert.Equal("false", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:8091", "port_filter", ports, "mode", "allow"));
            // prohibit inverts the answer: 8000, the range's low end, is refused and 81 passes.
            Assert.Equal("false", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:8000", "port_filter", ports, "mode", "prohibit"));
            Assert.Equal("true", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:81", "port_filter", ports, "mode", "prohibit"));
            // No port passes whatever the mode; a range written high-low holds nothing.
            Assert.Equal("true", await Run("is_valid_by_port_filter", "ip", "192.0.2.1", "port_filter", ports, "mode", "allow"));
            Assert.Equal("false", await Run("is_valid_by_port_filter", "ip", "192.0.2.1:8500", "port_filter", "9000-8000", "mode", "allow"));
        }

        [Fact]
        public async Task UnknownProxyIsNotAnonymous()
        {
            await Run("add_proxies", "str_proxy", "192.0.2.1:8080");
            Assert.Equal("false", await Run("proxy_is_anonymous", "ip", "192.0.2.1:8080"));
            Assert.Equal("false", await Run("proxy_is_anonymous", "ip", "203.0.113.3:1080"));
        }
    }
}
