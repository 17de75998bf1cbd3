// Stand-in for the host program: finds a plug-in through MEF in the folder it is given (or its
// own), calls Init with the current directory as the script folder, then runs one command a line
// from standard input, written as name?key=value&key=value (URL-encoded values).
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using XHE.Plugin;

namespace Host
{
    public static class Program
    {
        private static int Main(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory);
            var container = new CompositionContainer(Catalog(folder));
            var plugin = container.GetExportedValues<PluginBase>().FirstOrDefault();
            if (plugin == null)
            {
                Console.Error.WriteLine("no plug-in found in " + folder);
                return 1;
            }

            plugin.Init(new Connector(Directory.GetCurrentDirectory()));
            Console.WriteLine(plugin.GetFullName("ru"));
            Console.WriteLine(string.Join(" ", plugin.Commands.Select(x => x.Name)));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                var query = line.IndexOf('?');
                var name = query < 0 ? line.Trim() : line.Substring(0, query).Trim();
                var commandArgs = HttpUtility.ParseQueryString(query < 0 ? "" : line.Substring(query + 1));
                try
                {
                    Console.WriteLine(plugin.RunCommand(name, commandArgs).Result);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.GetBaseException().Message));
                }
            }
            return 0;
        }

        /// <summary>
        /// The MEF parts of every assembly in the folder. Types whose own libraries this runtime
        /// lacks (WPF under Mono) cannot load and are left out.
        /// </summary>
        public static AggregateCatalog Catalog(string folder)
        {
            var catalog = new AggregateCatalog();
            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(Loads).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catalog.Catalogs.Add(new TypeCatalog(types));
            }
            return catalog;
        }

        private static bool Loads(Type type)
        {
            try
            {
                return type != null && type.GetMembers() != null;
            }
            catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The connector the host hands to the plug-in: the script folder.
        /// </summary>
        public sealed class Connector : IPluginConnector
        {
            public Connector(string scriptFolder) => ScriptFolder = scriptFolder;

            public string ScriptFolder { get; }
        }
    }
}
