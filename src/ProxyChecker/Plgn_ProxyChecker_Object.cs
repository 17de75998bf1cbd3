/*
 * Exposes a proxy-checking plugin to its host: the class is exported under the PluginBase
 * contract, lists 25 named commands, and routes each command that RunCommand receives to a static
 * method of the same name on Plgn_ProxyChecker. Init puts default checking and parsing components
 * into static fields, which every instance of the class shares, and CreateControl builds the UI
 * bound to a new view model. RunCommand passes every argument on as a string and resolves path
 * arguments against the script folder. It runs the target on the thread pool and turns the result
 * back into a string for the caller.
 */
using ProxyChecker.Models.checker;
using ProxyChecker.Models.parser;
using ProxyChecker.View;
using ProxyChecker.ViewModels;
using ProxyChecker.Work;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using XHE.Plugin;
using XHE.Plugin.Tools;
using XHEPluginsCommon;
using XHEPluginsCommon.Attributes;

namespace ProxyChecker
{
    /// <summary>
    /// The Export attribute lets MEF composition find this class through the PluginBase contract.
    /// </summary>
    [Plugin]
    [System.ComponentModel.Composition.Export(typeof(PluginBase))]
    public sealed class Plgn_ProxyChecker_Object : PluginBase
    {
        /// <summary>
        /// The static _testContentItems initializer has already run before this constructor, so the
        /// base receives the filled array. Every construction overwrites Current, so with several
        /// instances it refers to the one created last.
        /// </summary>
        public Plgn_ProxyChecker_Object() : base(Properties.Resources.ResourceManager, _testContentItems)
        {
            Current = this;
        }

        /// <summary>
        /// The language argument is ignored, and the same name comes back for every language.
        /// </summary>
        public override string GetFullName(string language)
        {
            return "Plgn_ProxyChecker";
        }

        public override int PluginContentFlags => 3;
        public static Plgn_ProxyChecker_Object Current { get; private set; }

        /// <summary>
        /// A single manual test item whose path is relative and built with Path.Combine, which
        /// gives Resources\test_proxies.txt on Windows.
        /// </summary>
        private static readonly XHEPluginsCommon.ForTests.TestContentItem[] _testContentItems =
        {
            XHEPluginsCommon.ForTests.TestContentItemFactory.CreateManualItem(System.IO.Path.Combine("Resources", "test_proxies.txt")
            )
        };
        /// <summary>
        /// These 25 names match the cases in RunCommand one for one and in the same order. A name
        /// added here without a matching case makes RunCommand answer "command not found". InitTest
        /// is dispatched by RunCommand but is not listed here.
        /// </summary>
        public override ICollection<PluginCommandInfo> Commands { get; } = new[]
        {
            new PluginCommandInfo("add_proxies_from_file"),

            new PluginCommandInfo("add_proxies"),

            new PluginCommandInfo("add_proxies_from_url"),

            new PluginCommandInfo("clear_proxy"),

            new PluginCommandInfo("save_proxy"),

            new PluginCommandInfo("get_count_proxy"),

            new PluginCommandInfo("get_proxy"),

            new PluginCommandInfo("get_fastest_proxy"),

            new PluginCommandInfo("run"),

            new PluginCommandInfo("stop"),

            new PluginCommandInfo("set_quality_testing"),

            new PluginCommandInfo("set_user_agent_string"),

            new PluginCommandInfo("set_proxy_timeout"),

            new PluginCommandInfo("set_server_timeout"),

            new PluginCommandInfo("proxy_in_blacklist"),

            new PluginCommandInfo("is_valid_by_port_filter"),

            new PluginCommandInfo("proxy_is_anonymous"),

            new PluginCommandInfo("set_path_for_good_proxy"),

            new PluginCommandInfo("set_save_good_proxy_to_file"),

            new PluginCommandInfo("get_quality_testing"),

            new PluginCommandInfo("get_user_agent_string"),

            new PluginCommandInfo("get_proxy_timeout"),

            new PluginCommandInfo("get_server_timeout"),

            new PluginCommandInfo("get_path_for_good_proxy"),

            new PluginCommandInfo("get_save_good_proxy_to_file")
        };

        /// <summary>
        /// Static, so a checker set through any instance is the one every instance sees.
        /// </summary>
        public static ICheckProxy _CheckAlg;

        public static IParserProxy _parserProxy;

        public static IParserData _parserData;

        /// <summary>
        /// The defaults are installed before base.Init runs. Each call to Init replaces whatever
        /// SetCheckAlgorithm, SetParserProxies or SetParserData stored earlier, so a custom
        /// component has to be set after Init to stay in place.
        /// </summary>
        public override bool Init(IPluginConnector connector)
        {
            SetCheckAlgorithm(new CheckProxy());
            SetParserProxies(new ParserProxy());
            SetParserData(new ParserData());
            base.Init(connector);
            return true;
        }

        /// <summary>
        /// This instance method writes a static field, so a component set through one instance
        /// applies to all of them; the same holds for the two setters below.
        /// </summary>
        public void SetCheckAlgorithm(ICheckProxy checkAlg)
        {
            _CheckAlg = checkAlg;
        }

        public void SetParserProxies(IParserProxy parserProxy)
        {
            _parserProxy = parserProxy;
        }
        public void SetParserData(IParserData parserData)
        {
            _parserData = parserData;
        }

        /// <summary>
        /// Each call creates its own view model bound to this plugin, so each control gets its own
        /// view model instance.
        /// </summary>
        public override object CreateControl()
        {
            var viewModel = new ProxyCheckerViewModel(this);
            var control = new UCProxyChecker { DataContext = viewModel };
            return control;
        }

        /// <summary>
        /// Null command or args throw at once. Every other path goes through the same steps: read
        /// the values from args, run the target in Task.Run, then map the typed result to a string
        /// in ContinueWith. If the target throws, x.Result rethrows it wrapped in an
        /// AggregateException, and that surfaces from this await.
        /// </summary>
        public override async Task<string> RunCommand(string command, NameValueCollection args)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (args == null) throw new ArgumentNullException(nameof(args));
            switch (command)
            {
                // The case matches the literal "InitTest" produced by nameof, and the reply is an
                // empty string.
                case nameof(InitTest):
                    await InitTest();
                    return "";
                case "add_proxies_from_file":
                    // The four spellings "null", "null!", "NULL" and "None" become a real null
                    // before resolution. Any other value, such as "proxies.txt", goes to
                    // GetFullPathFromScriptFolder along with the FilePathAttribute read by
                    // reflection from the target's parameter named path. If the method or that
                    // parameter is renamed, GetMethod returns null or First throws, and the
                    // command fails. A key missing from args reads as null.
                    return await Task.Run(async () => Plgn_ProxyChecker.add_proxies_from_file(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(args["path"] == "null" || args["path"] == "null!" || args["path"] == "NULL" || args["path"] == "None" ? null : args["path"], _Connector, typeof(Plgn_ProxyChecker).GetMethod("add_proxies_from_file").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>()))))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "add_proxies":
                    // The same null-spelling mapping and script-folder resolution is applied to
                    // str_proxy, using the attribute on the add_proxies parameter of that name.
                    return await Task.Run(async () => Plgn_ProxyChecker.add_proxies(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(args["str_proxy"] == "null" || args["str_proxy"] == "null!" || args["str_proxy"] == "NULL" || args["str_proxy"] == "None" ? null : args["str_proxy"], _Connector, typeof(Plgn_ProxyChecker).GetMethod("add_proxies").GetParameters().First(x => x.Name.Equals("str_proxy")).GetCustomAttribute<FilePathAttribute>()))))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "add_proxies_from_url":
                    // Arguments that are not paths only go through convert_from_string<string>, so
                    // the url reaches the target as given.
                    return await Task.Run(async () => Plgn_ProxyChecker.add_proxies_from_url(StringObjectConverter.convert_from_string<string>(args["url"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "clear_proxy":
                    return await Task.Run(async () => Plgn_ProxyChecker.clear_proxy())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "save_proxy":
                    // Only path is resolved against the script folder; param_proxy is passed on
                    // unchanged.
                    return await Task.Run(async () => Plgn_ProxyChecker.save_proxy(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(args["path"] == "null" || args["path"] == "null!" || args["path"] == "NULL" || args["path"] == "None" ? null : args["path"], _Connector, typeof(Plgn_ProxyChecker).GetMethod("save_proxy").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>())), StringObjectConverter.convert_from_string<string>(args["param_proxy"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "get_count_proxy":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_count_proxy(StringObjectConverter.convert_from_string<string>(args["param_proxy"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "get_proxy":
                    // n is passed on as a string like every other argument, so any numeric parsing
                    // happens inside get_proxy.
                    return await Task.Run(async () => Plgn_ProxyChecker.get_proxy(StringObjectConverter.convert_from_string<string>(args["n"]), StringObjectConverter.convert_from_string<string>(args["param_proxy"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<string>(x.Result));
                case "get_fastest_proxy":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_fastest_proxy(StringObjectConverter.convert_from_string<string>(args["param_proxy"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<string>(x.Result));
                case "run":
                    // run returns a task, so it is awaited inside the lambda, and its bool is
                    // converted once it completes.
                    return await Task.Run(async () => await Plgn_ProxyChecker.run())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "stop":
                    // stop is called synchronously inside the lambda, and its bool result is
                    // converted to text.
                    return await Task.Run(async () => Plgn_ProxyChecker.stop())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_quality_testing":
                    // The setters receive their value as a string, for example quality "2", and
                    // report a bool that is converted back to text.
                    return await Task.Run(async () => Plgn_ProxyChecker.set_quality_testing(StringObjectConverter.convert_from_string<string>(args["quality"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_user_agent_string":
                    return await Task.Run(async () => Plgn_ProxyChecker.set_user_agent_string(StringObjectConverter.convert_from_string<string>(args["user_agent"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_proxy_timeout":
                    // The timeout arrives as a string here, while get_proxy_timeout further down
                    // converts an int result.
                    return await Task.Run(async () => Plgn_ProxyChecker.set_proxy_timeout(StringObjectConverter.convert_from_string<string>(args["timeout"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_server_timeout":
                    return await Task.Run(async () => Plgn_ProxyChecker.set_server_timeout(StringObjectConverter.convert_from_string<string>(args["timeout"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "proxy_in_blacklist":
                    // Like run, proxy_in_blacklist returns a task and is awaited before its bool
                    // is converted.
                    return await Task.Run(async () => await Plgn_ProxyChecker.proxy_in_blacklist(StringObjectConverter.convert_from_string<string>(args["ip"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "is_valid_by_port_filter":
                    // Three separate arguments are read, and each one is passed through
                    // convert_from_string<string>.
                    return await Task.Run(async () => Plgn_ProxyChecker.is_valid_by_port_filter(StringObjectConverter.convert_from_string<string>(args["ip"]), StringObjectConverter.convert_from_string<string>(args["port_filter"]), StringObjectConverter.convert_from_string<string>(args["mode"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "proxy_is_anonymous":
                    return await Task.Run(async () => Plgn_ProxyChecker.proxy_is_anonymous(StringObjectConverter.convert_from_string<string>(args["ip"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_path_for_good_proxy":
                    // Path resolution matches add_proxies_from_file, but uses the attribute on
                    // set_path_for_good_proxy's path parameter.
                    return await Task.Run(async () => Plgn_ProxyChecker.set_path_for_good_proxy(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(args["path"] == "null" || args["path"] == "null!" || args["path"] == "NULL" || args["path"] == "None" ? null : args["path"], _Connector, typeof(Plgn_ProxyChecker).GetMethod("set_path_for_good_proxy").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>()))))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "set_save_good_proxy_to_file":
                    return await Task.Run(async () => Plgn_ProxyChecker.set_save_good_proxy_to_file(StringObjectConverter.convert_from_string<string>(args["save"])))
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                case "get_quality_testing":
                    // The getters take no arguments, and each converts its result with the type
                    // given in convert_to_string.
                    return await Task.Run(async () => Plgn_ProxyChecker.get_quality_testing())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "get_user_agent_string":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_user_agent_string())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<string>(x.Result));
                case "get_proxy_timeout":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_proxy_timeout())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "get_server_timeout":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_server_timeout())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<int>(x.Result));
                case "get_path_for_good_proxy":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_path_for_good_proxy())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<string>(x.Result));
                case "get_save_good_proxy_to_file":
                    return await Task.Run(async () => Plgn_ProxyChecker.get_save_good_proxy_to_file())
                        .ContinueWith(x => StringObjectConverter.convert_to_string<bool>(x.Result));
                // The switch is case-sensitive, so an unknown or differently cased name such as
                // "Run" returns this text instead of throwing. Callers therefore have to check the
                // returned string.
                default:
                    return "command not found";
            }
        }
    }
}
