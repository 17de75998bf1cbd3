/*
 * Builds the MEF container from the test assembly's folder with the host's own Catalog, then
 * checks what the host relies on: one exported plug-in, 25 activities and as many command names,
 * Init and the full name, InitTest's copy, and RunCommand's answers to bad input.
 */
using System;
using System.Activities;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using XHE.Plugin;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class HostTests : PluginTest
    {
        [Fact]
        public async Task HostFindsThePluginAndItsActivitiesThroughMef()
        {
            var container = new CompositionContainer(Host.Program.Catalog(Path.GetDirectoryName(typeof(HostTests).Assembly.Location)));
            var plugin = container.GetExportedValues<PluginBase>().Single();
            Assert.Equal(25, container.GetExportedValues<Activity>().Count());

            Assert.True(plugin.Init(new Host.Program.Connector(ScriptFolder)));
            Assert.Equal("Plgn_ProxyChecker", plugin.GetFullName("ru"));
            Assert.Equal(25, plugin.Commands.Select(x => x.Name).Distinct().Count());

            // InitTest copies the test item into the script folder, where a relative path finds it.
            Assert.Equal("", await plugin.RunCommand("InitTest", new NameValueCollection()));
            Assert.True(File.Exists(Path.Combine(ScriptFolder, "Resources", "test_proxies.txt")));
            // The relative path is resolved against the script folder, and the copied file adds 3
            // proxies.
            Assert.Equal("3", await plugin.RunCommand("add_proxies_from_file", new NameValueCollection { { "path", "Resources/test_proxies.txt" } }));

            // An unknown command only returns a message, while a null name or null arguments throw
            // ArgumentNullException.
            Assert.Equal("command not found", await plugin.RunCommand("no_such_command", new NameValueCollection()));
            await Assert.ThrowsAsync<ArgumentNullException>(() => plugin.RunCommand(null, new NameValueCollection()));
            await Assert.ThrowsAsync<ArgumentNullException>(() => plugin.RunCommand("get_count_proxy", null));
        }
    }
}
