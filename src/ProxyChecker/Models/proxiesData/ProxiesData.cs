/*
 * Holds the shared state of the proxy check as static members. Proxies is the full bag,
 * GoodProxies and BadProxies hold results, and a private stack hands out proxies still to check
 * through get_next_proxy. AddProxy feeds both the bag and the stack and raises an event,
 * DedupeProxies removes repeated IPs from both, and Reset refills the stack from Proxies and
 * empties the results so a run can start over. Check settings are static properties with defaults
 * set in the static constructor, copied to and from application settings on request.
 */
using ProxyChecker.Models.proxy;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProxyChecker.Properties;

namespace ProxyChecker.Models.proxiesData
{
    public static class ProxiesData
    {
        public static List<(Task Task, CancellationTokenSource cts)> Tasks { get; set; } = new List<(Task Task, CancellationTokenSource cts)>();
        public static event Action<IXWebProxy> AddProxyEvent;
        public static event Action<IXWebProxy> RemoveProxyEvent;
        public static event Action ClearProxyEvent;

        public static ConcurrentBag<IXWebProxy> Proxies { get; set; } = new ConcurrentBag<IXWebProxy>();
        public static ConcurrentBag<IXWebProxy> GoodProxies { get; set; } = new ConcurrentBag<IXWebProxy>();
        public static ConcurrentBag<IXWebProxy> BadProxies { get; set; } = new ConcurrentBag<IXWebProxy>();

        /// <summary>
        /// As a stack it is last in, first out: the most recently added proxy is handed out first.
        /// </summary>
        private static ConcurrentStack<IXWebProxy> NextProxiesStack { get; set; } = new ConcurrentStack<IXWebProxy>();

        public static string[] TypeProxies { get; } = new[] { "HTTP", "HTTPS", "SOCKS4", "SOCKS5" };

        public enum Status
        {
            Run,
            Stoped
        }

        public static Status status { get; set; }

        public static string sUserAgent { get; set; }
        public static int iProxyConnectTimeout { get; set; }
        public static int iConnectTimeout { get; set; }
        public static bool bIgnoreProtocolErrors { get; set; }

        public static int iQuality { get; set; }

        public static string sPathToFileFoGoodProxy { get; set; }

        public static bool bSaveGoodProxytoFile { get; set; }

        public static bool bCheckPostConnect { get; set; }

        public static bool bCheckAnonymConnect { get; set; }


        /// <summary>
        /// Plain public field counting checked proxies; dataClear and SetStoped reset it to zero.
        /// </summary>
        public static int iCheckedProxy;

        static ProxiesData()
        {
            // Runs first so that Proxies, the result bags and the stack are all fresh before any
            // setting is read.
            InitLists();

            sUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/535.2 (KHTML, like Gecko) Chrome/15.0.874.121 Safari/535.2";
            iProxyConnectTimeout = 30000;
            iConnectTimeout = 30000;
            bIgnoreProtocolErrors = false;

            iQuality = 3;

            sPathToFileFoGoodProxy = "good_proxy.txt";

            bSaveGoodProxytoFile = true;

            bCheckPostConnect = true;
            bCheckAnonymConnect = true;

            status = Status.Stoped;
            iCheckedProxy = 0;
        }

        public static void dataClear()
        {

            // Unlike Reset, this also empties Proxies, so nothing is left to hand out afterwards.
            InitLists();
            iCheckedProxy = 0;
            ClearProxyEvent?.Invoke();
        }

        public static void SetStoped()
        {
            status = Status.Stoped;
            // Only the status and counter change; all proxy lists and results are kept.
            iCheckedProxy = 0;
        }

        private static void InitLists()
        {
            // Proxies must be replaced before Reset, otherwise Reset would push the old proxies
            // back onto the stack.
            Proxies = new ConcurrentBag<IXWebProxy>();
            Reset();
        }

        

        public static void AddProxy(string ip)
        {
            //discards strings that are not a valid URI
            try
            {
                // The built value is discarded; the original string, not a normalised form, is
                // what XWebProxy receives.
                _ = new UriBuilder(ip);

            }
            catch (UriFormatException)
            {
                return;
            }

            var proxy = new XWebProxy(ip);
            
            Proxies.Add(proxy);
            // Pushing onto the stack as well means a proxy added during a run is still handed out
            // in that run.
            NextProxiesStack.Push(proxy);
            AddProxyEvent?.Invoke(proxy);
        }

        /// <summary>
        /// Keeps the first proxy seen for each IP and rebuilds Proxies from those; each dropped
        /// duplicate is reported through RemoveProxyEvent and taken out of NextProxiesStack, so it
        /// is not handed out.
        /// </summary>
        internal static void DedupeProxies()
        {
            var hash = new HashSet<IXWebProxy>(new ProxyEqualityComparer());

            var snapshot = Proxies.ToArray();

            Proxies = new ConcurrentBag<IXWebProxy>();
            var dropped = new List<IXWebProxy>();

            foreach (var val in snapshot)
            {
                // Three entries sharing one IP keep the first met in the snapshot and put the
                // other two in dropped.
                if (!hash.Contains(val)) 
                { 
                    hash.Add(val);
                    Proxies.Add(val);
                }
                else
                    dropped.Add(val);
            }

            // Rebuilt bottom first, so the kept proxies are handed out in the same order as before.
            // XWebProxy keeps reference equality, so Except drops just the dropped copies.
            NextProxiesStack = new ConcurrentStack<IXWebProxy>(NextProxiesStack.Reverse().Except(dropped));

            // Removal events are raised only after both the bag and the stack have been rebuilt.
            foreach (var val in dropped)
            {
                RemoveProxyEvent?.Invoke(val);   
            }
        }

        /// <summary>
        /// Loads the eight check settings from application settings; iQuality is not among them and
        /// keeps its current value.
        /// </summary>
        public static void SetCheckSettingsFromProperties()
        {
            sUserAgent = Settings.Default.UserAgent;
            iProxyConnectTimeout = Settings.Default.ProxyConnectTimeout;
            iConnectTimeout = Settings.Default.ConnectTimeout;
            bIgnoreProtocolErrors = Settings.Default.IgnoreProtocolErrors;
            sPathToFileFoGoodProxy = Settings.Default.PathToFileFoGoodProxy;
            bSaveGoodProxytoFile = Settings.Default.SaveGoodProxytoFile;
            bCheckPostConnect = Settings.Default.CheckPostConnect;
            bCheckAnonymConnect = Settings.Default.CheckAnonymConnect;
        }

        /// <summary>
        /// Copies the check settings back and writes the settings file on every call.
        /// </summary>
        public static void SetCheckSettingsToProperties()
        {
            Settings.Default.UserAgent = sUserAgent;
            Settings.Default.ProxyConnectTimeout = iProxyConnectTimeout;
            Settings.Default.ConnectTimeout = iConnectTimeout;
            Settings.Default.IgnoreProtocolErrors = bIgnoreProtocolErrors;
            Settings.Default.PathToFileFoGoodProxy = sPathToFileFoGoodProxy;
            Settings.Default.SaveGoodProxytoFile = bSaveGoodProxytoFile;
            Settings.Default.CheckPostConnect = bCheckPostConnect;

            Settings.Default.Save();
        }

        public static IXWebProxy get_next_proxy()
        {
            // TryPop lets concurrent callers each take a distinct proxy; null is returned once the
            // stack is empty.
            if (NextProxiesStack.TryPop(out var proxyToReturn))
            {
                return proxyToReturn;
            }
            return null;
        }

        public static void Reset()
        {
            // Results are replaced with empty bags and every proxy in Proxies is pushed again, so
            // a new run checks all of them; bag enumeration order is not defined, so hand-out
            // order may differ from insertion order.
            GoodProxies = new ConcurrentBag<IXWebProxy>();
            BadProxies = new ConcurrentBag<IXWebProxy>();
            NextProxiesStack = new ConcurrentStack<IXWebProxy>();

            foreach (var p in Proxies)
            {
                NextProxiesStack.Push(p);
            }
        }
    }
}
