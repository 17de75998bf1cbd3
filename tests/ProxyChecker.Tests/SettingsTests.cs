/*
 * Each setter returns "true" or "false", and each getter returns the stored value as a string.
 * PluginTest resets the settings before every test, so values never carry over between tests.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class SettingsTests : PluginTest
    {
        [Fact]
        public async Task EachSettingIsSetAndRead()
        {
            Assert.Equal("true", await Run("set_quality_testing", "quality", "5"));
            Assert.Equal("5", await Run("get_quality_testing"));
            Assert.Equal("true", await Run("set_user_agent_string", "user_agent", "test agent"));
            Assert.Equal("test agent", await Run("get_user_agent_string"));
            Assert.Equal("true", await Run("set_proxy_timeout", "timeout", "1000"));
            Assert.Equal("1000", await Run("get_proxy_timeout"));
            Assert.Equal("true", await Run("set_server_timeout", "timeout", "2000"));
            Assert.Equal("2000", await Run("get_server_timeout"));
            Assert.Equal("true", await Run("set_path_for_good_proxy", "path", "good.txt"));
            // The expected value comes from Path.GetFullPath, which resolves a relative name
            // against the process's current directory, not the script folder.
            Assert.Equal(Path.GetFullPath("good.txt"), await Run("get_path_for_good_proxy"));
            // "False" is accepted, and the getter returns it in lower case.
            Assert.Equal("true", await Run("set_save_good_proxy_to_file", "save", "False"));
            Assert.Equal("false", await Run("get_save_good_proxy_to_file"));
        }

        [Fact]
        public async Task RefusedValuesLeaveTheOldOne()
        {
            // Zero, a negative number and a non-number are each refused by all three numeric
            // setters.
            foreach (var refused in new[] { "0", "-2", "three" })
            {
                Assert.Equal("false", await Run("set_quality_testing", "quality", refused));
                Assert.Equal("false", await Run("set_proxy_timeout", "timeout", refused));
                Assert.Equal("false", await Run("set_server_timeout", "timeout", refused));
            }
            Assert.Equal("false", await Run("set_save_good_proxy_to_file", "save", "yes"));

            // 3 is the value the base constructor assigns, and the rest are the reset defaults, so
            // each refused call left the earlier value in place.
            Assert.Equal("3", await Run("get_quality_testing"));
            Assert.Equal("30000", await Run("get_proxy_timeout"));
            Assert.Equal("30000", await Run("get_server_timeout"));
            Assert.Equal("true", await Run("get_save_good_proxy_to_file"));
        }
    }
}
