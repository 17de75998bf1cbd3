using ProxyChecker.Work.Hellper;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace ProxyChecker.Work
{
    /// <summary>
    /// Script-facing entry points. Every method only forwards to ProxyCheckerTools, so behaviour
    /// and validation live there; keep names, parameter order and defaults stable because generated
    /// scripts call them by these names.
    /// </summary>
    [WorkClass]
    public sealed class Plgn_ProxyChecker
    {
        /// <summary>
        /// добавление прокси из файла в список
        /// </summary>
        [CodeGeneration("ProxyList", "добавление прокси из файла в список", newCommand: false)]
        public static int add_proxies_from_file([FilePath()] string path)
        {
            // Relative paths are resolved against the process working directory before loading, so
            // the same script can read different files when started from another folder.
            return ProxyCheckerTools.AddProxiesFromFile(path);
        }
        /// <summary>
        /// разобрать строку с прокси и добавить найденные прокси в список
        /// </summary>
        [CodeGeneration("ProxyList", "разобрать строку с прокси и добавить найденные прокси в список", newCommand: false)]
        public static int add_proxies([FilePath()] string str_proxy)
        {
            // Despite the FilePath attribute, the argument is treated as proxy text to parse, not
            // a path; the return value is how many proxies were added.
            return ProxyCheckerTools.AddProxies(str_proxy);
        }
        /// <summary>
        /// добавить прокси из url
        /// </summary>
        [CodeGeneration("ProxyList", "добавить прокси из url", newCommand: false)]
        public static int add_proxies_from_url(string url)
        {
            // The URL is parsed with a fixed IPv4:port pattern; this pattern is not the one the
            // add-source window offers by default.
            return ProxyCheckerTools.AddProxiesFromUrl(url);
        }
        /// <summary>
        /// очистить список прокси
        /// </summary>
        [CodeGeneration("ProxyList", "очистить список прокси", newCommand: false)]
        public static bool clear_proxy()
        {
            // Always returns true; a caller cannot learn from the result whether anything was
            // removed.
            return ProxyCheckerTools.ClearProxy();
        }
        /// <summary>
        /// сохранить список прокси
        /// </summary>
        [CodeGeneration("ProxyList", "сохранить список прокси", newCommand: false)]
        public static bool save_proxy([FilePath()] string path, string param_proxy = "all")
        {
            // param_proxy picks the subset: "good", "bad", "non_post", "non_anonym" or "all". Any
            // other value falls back to all proxies rather than failing.
            return ProxyCheckerTools.SaveProxy(path, param_proxy);
        }
        /// <summary>
        /// получить количество прокси в списке
        /// </summary>
        [CodeGeneration("Get", "получить количество прокси в списке", newCommand: false)]
        public static int get_count_proxy(string param_proxy = "all")
        {
            // Unknown param_proxy values count the whole list, so a misspelled filter gives the
            // total instead of zero.
            return ProxyCheckerTools.GetCountProxy(param_proxy);
        }
        /// <summary>
        /// получить прокси по номеру
        /// </summary>
        [CodeGeneration("Get", "получить прокси по номеру", newCommand: false)]
        public static string get_proxy(string n, string param_proxy = "all")
        {
            // n is a 1-based position as text; "1" is the first proxy. Returns null if n is not an
            // integer or lies past the end.
            return ProxyCheckerTools.GetProxy(n, param_proxy);
        }
        /// <summary>
        /// получить самый быстрый прокси в списке
        /// </summary>
        [CodeGeneration("Get", "получить самый быстрый прокси в списке", newCommand: false)]
        public static string get_fastest_proxy(string param_proxy = "all")
        {
            // Returns an empty string, not null, when the chosen subset is empty.
            return ProxyCheckerTools.GetFastestProxy(param_proxy);
        }
        /// <summary>
        /// запустить проверку списка прокси
        /// </summary>
        [CodeGeneration("Actions", "запустить проверку списка прокси", newCommand: false)]
        public static async Task<bool> run()
        {
            // Completes when the check finishes; result is always true even when no check
            // algorithm is set up.
            return await ProxyCheckerTools.Run();
        }
        /// <summary>
        /// остановить проверку списка прокси
        /// </summary>
        [CodeGeneration("Actions", "остановить проверку списка прокси", newCommand: false)]
        public static bool stop()
        {
            // Always returns true, whether or not a check was running.
            return ProxyCheckerTools.Stop();
        }
        /// <summary>
        /// задать качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)
        /// </summary>
        [CodeGeneration("Set", "задать качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)", newCommand: false)]
        public static bool set_quality_testing(string quality)
        {
            // Only integers above zero are accepted; "0", negatives or non-numbers return false
            // and leave the setting unchanged.
            return ProxyCheckerTools.SetQualityTesting(quality);
        }
        /// <summary>
        /// задать юзер агент
        /// </summary>
        [CodeGeneration("Set", "задать юзер агент", newCommand: false)]
        public static bool set_user_agent_string(string user_agent)
        {
            // Any string is stored as is, including empty or null; always returns true.
            return ProxyCheckerTools.SetUserAgentString(user_agent);
        }
        /// <summary>
        /// задать время ожидания в миллисекундах при подключении к прокси
        /// </summary>
        [CodeGeneration("Set", "задать время ожидания в миллисекундах при подключении к прокси", newCommand: false)]
        public static bool set_proxy_timeout(string timeout)
        {
            // Value must parse as a positive integer of milliseconds, otherwise false and nothing
            // changes.
            return ProxyCheckerTools.SetProxyTimeout(timeout);
        }
        /// <summary>
        /// задаёт время ожидания в миллисекундах при подключении к HTTP-серверу
        /// </summary>
        [CodeGeneration("Set", "задаёт время ожидания в миллисекундах при подключении к HTTP-серверу", newCommand: false)]
        public static bool set_server_timeout(string timeout)
        {
            // Same rule as the proxy timeout: positive integer milliseconds, else false with no
            // change.
            return ProxyCheckerTools.SetServerTimeout(timeout);
        }

        /// <summary>
        /// proxy in blacklist check
        /// </summary>
        [CodeGeneration("Actions", "proxy in blacklist check", newCommand: false)]
        public static async Task<bool> proxy_in_blacklist(string ip)
        {
            // Waits for any blacklist download in progress before looking up the address; false
            // when no check algorithm exists.
            return await ProxyCheckerTools.ProxyInBlacklist(ip);
        }

        /// <summary>
        /// proxy is valid by port filter
        /// </summary>
        [CodeGeneration("Actions", "proxy is valid by port filter", newCommand: false)]
        public static bool is_valid_by_port_filter(string ip, string port_filter, string mode)
        {
            // Builds a fresh filter from port_filter on every call, so nothing is kept between
            // calls.
            return ProxyCheckerTools.IsValidByPortFilter(ip, port_filter, mode);
        }

        /// <summary>
        /// proxy is anonymous check
        /// </summary>
        [CodeGeneration("Actions", "proxy is anonymous check", newCommand: false)]
        public static bool proxy_is_anonymous(string ip)
        {
            // Only proxies already in the list can be reported anonymous; an unknown address gives
            // false.
            return ProxyCheckerTools.ProxyIsAnonymous(ip);
        }

        /// <summary>
        /// задать путь к файлу куда сохранять хорошие прокси
        /// </summary>
        [CodeGeneration("Set", "задать путь к файлу куда сохранять хорошие прокси", newCommand: false)]
        public static bool set_path_for_good_proxy([FilePath()] string path)
        {
            // The path is made absolute at the moment of setting, against the current working
            // directory.
            return ProxyCheckerTools.SetPathForGoodProxy(path);
        }
        /// <summary>
        /// задает сохранять ли хорошие прокси в заданный файл в настройках
        /// </summary>
        [CodeGeneration("Set", "задает сохранять ли хорошие прокси в заданный файл в настройках", newCommand: false)]
        public static bool set_save_good_proxy_to_file(string save)
        {
            // Accepts only text bool.TryParse understands, such as "true" or "False"; "1" or "yes"
            // return false.
            return ProxyCheckerTools.SetSaveGoodProxyToFile(save);
        }

        /// <summary>
        /// получить качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)
        /// </summary>
        [CodeGeneration("Get", "получить качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)", newCommand: false)]
        public static int get_quality_testing()
        {
            return ProxyCheckerTools.GetQualityTesting();
        }
        /// <summary>
        /// получить юзер агент
        /// </summary>
        [CodeGeneration("Get", "получить юзер агент", newCommand: false)]
        public static string get_user_agent_string()
        {
            return ProxyCheckerTools.GetUserAgentString();
        }
        /// <summary>
        /// получить время ожидания в миллисекундах при подключении к прокси
        /// </summary>
        [CodeGeneration("Get", "получить время ожидания в миллисекундах при подключении к прокси", newCommand: false)]
        public static int get_proxy_timeout()
        {
            return ProxyCheckerTools.GetProxyTimeout();
        }
        /// <summary>
        /// получить время ожидания в миллисекундах при подключении к HTTP-серверу
        /// </summary>
        [CodeGeneration("Get", "получить время ожидания в миллисекундах при подключении к HTTP-серверу", newCommand: false)]
        public static int get_server_timeout()
        {
            return ProxyCheckerTools.GetServerTimeout();
        }
        /// <summary>
        /// получить путь к файлу куда сохранять хорошие прокси
        /// </summary>
        [CodeGeneration("Get", "получить путь к файлу куда сохранять хорошие прокси", newCommand: false)]
        public static string get_path_for_good_proxy()
        {
            return ProxyCheckerTools.GetPathForGoodProxy();
        }
        /// <summary>
        /// узнать сохраняются ли хорошие прокси в заданный в настройках файл
        /// </summary>
        [CodeGeneration("Get", "узнать сохраняются ли хорошие прокси в заданный в настройках файл", newCommand: false)]
        public static bool get_save_good_proxy_to_file()
        {
            return ProxyCheckerTools.GetSaveGoodProxyToFile();
        }
    }
}
