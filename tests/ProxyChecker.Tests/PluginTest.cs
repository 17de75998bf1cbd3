using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using ProxyChecker.Models.proxiesData;
using ProxyChecker.Properties;
using Xunit;

// ProxiesData and Settings are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProxyChecker.Tests
{
    /// <summary>
    /// Each test starts from default settings and an empty proxy list, with a plug-in Init'ed as
    /// the host does it, whose script folder is a new temporary folder.
    /// </summary>
    public abstract class PluginTest : IDisposable
    {
        protected readonly string ScriptFolder = Path.Combine(Path.GetTempPath(), "proxychecker-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly Plgn_ProxyChecker_Object Plugin = new Plgn_ProxyChecker_Object();

        protected PluginTest()
        {
            Directory.CreateDirectory(ScriptFolder);
            Settings.Default.Reset();
            ProxiesData.SetCheckSettingsFromProperties();
            ProxiesData.iQuality = 3;
            ProxiesData.dataClear();
            Plugin.Init(new Host.Program.Connector(ScriptFolder));
        }

        public virtual void Dispose()
        {
            Directory.Delete(ScriptFolder, true);
        }

        protected Task<string> Run(string command, params string[] keysAndValues)
        {
            var args = new NameValueCollection();
            for (var i = 0; i < keysAndValues.Length; i += 2)
                args.Add(keysAndValues[i], keysAndValues[i + 1]);
            return Plugin.RunCommand(command, args);
        }
    }
}
