// Stand-in for the host SDK's XHE.Plugin.Tools: path resolution and script value conversion.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHE.Plugin.Tools
{
    public static class FileTools
    {
        /// <summary>
        /// A rooted path stays; a relative one naming a file in the script folder becomes that
        /// full path; anything else, null included, comes back unchanged.
        /// </summary>
        public static Task<string> GetFullPathFromScriptFolder(string path, IPluginConnector connector, FilePathAttribute attribute)
        {
            if (path == null || connector?.ScriptFolder == null)
                return Task.FromResult(path);
            try
            {
                if (Path.IsPathRooted(path))
                    return Task.FromResult(path);
                var full = Path.GetFullPath(Path.Combine(connector.ScriptFolder, path));
                return Task.FromResult(File.Exists(full) ? full : path);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                return Task.FromResult(path);
            }
        }
    }

    public static class StringObjectConverter
    {
        public static T convert_from_string<T>(string value)
        {
            if (value == null)
                return default(T);
            if (typeof(T) == typeof(string))
                return (T)(object)value;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static string convert_to_string<T>(T value)
        {
            switch (value)
            {
                case null:
                    return null;
                case bool b:
                    return b ? "true" : "false";
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
