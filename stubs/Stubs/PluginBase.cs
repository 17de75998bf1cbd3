// Stand-in for the host SDK's XHE.Plugin: the base class, connector and command info of a plug-in.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using XHEPluginsCommon.ForTests;

namespace XHE.Plugin
{
    /// <summary>
    /// What the host hands to a plug-in: here only the folder of the running script.
    /// </summary>
    public interface IPluginConnector
    {
        string ScriptFolder { get; }
    }

    public sealed class PluginCommandInfo
    {
        public PluginCommandInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class PluginBase
    {
        private readonly TestContentItem[] _testContentItems;

        protected IPluginConnector _Connector;

        protected PluginBase(ResourceManager resourceManager, TestContentItem[] testContentItems)
        {
            _testContentItems = testContentItems ?? new TestContentItem[0];
        }

        public virtual string GetFullName(string language) => GetType().Name;

        public virtual int PluginContentFlags => 0;

        public abstract ICollection<PluginCommandInfo> Commands { get; }

        public abstract Task<string> RunCommand(string command, NameValueCollection args);

        public virtual bool Init(IPluginConnector connector)
        {
            _Connector = connector;
            return true;
        }

        public virtual object CreateControl() => null;

        /// <summary>
        /// Copies each test item from the plug-in's folder into the script folder, keeping its
        /// relative path.
        /// </summary>
        public Task InitTest()
        {
            return Task.Run(() =>
            {
                var pluginFolder = Path.GetDirectoryName(GetType().Assembly.Location);
                foreach (var item in _testContentItems)
                {
                    var target = Path.Combine(_Connector.ScriptFolder, item.Path);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(pluginFolder, item.Path), target, true);
                }
            });
        }
    }
}
