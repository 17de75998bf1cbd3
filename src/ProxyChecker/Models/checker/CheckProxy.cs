/*
 * Checks a shared list of proxies concurrently and sorts each into the good and bad collections
 * held by the static ProxiesData. Construction starts a background load of IP blacklists into a
 * concurrent set, using bundled resource copies when a download fails, and raises
 * BlacklistDownloaded when it ends. StartCheck launches worker tasks that pull proxies from
 * ProxiesData until none remain or the run is stopped. For each proxy a worker looks up country,
 * ping and anonymity, finds the first configured scheme that reaches a test site, then tests GET
 * and POST in parallel. StopCheck flips the shared status and cancels the workers through the
 * token source stored with each task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using LiteDB;
using Newtonsoft.Json.Linq;
using ProxyChecker.Enumerations;
using ProxyChecker.Extensions;
using ProxyChecker.Models.entities;
using ProxyChecker.Models.proxiesData;
using ProxyChecker.Models.proxy;
using ProxyChecker.Properties;
using XHEPluginsCommon.Tools;

namespace ProxyChecker.Models.checker
{
    public sealed class CheckProxy : ICheckProxy
    {
        /// <summary>
        /// Used as a directory name: DownloadProxyDatabase extracts the downloaded archive into a
        /// folder with this name.
        /// </summary>
        private const string CSV = "IP2PROXY-LITE-PX11.CSV";

        private const string PROXY_DATABASE_ZIP_PATH = "IP2PROXY-LITE-PX11.ZIP";

        /// <summary>
        /// Used as a concurrent set where only keys matter and every value is byte.MinValue. Keys
        /// are bare addresses without a port, which is the form in_blacklist looks up. The set is
        /// filled by the background download while checks may already be reading it.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> _blacklist = new ConcurrentDictionary<string, byte>();

        /// <summary>
        /// Taken by WriteToFile, so workers that find good proxies at once append one at a time.
        /// </summary>
        private static readonly object _fileLock = new object();

        public CheckProxy()
        {
            // The status lives on ProxiesData and is shared by every instance. Setting it to
            // Stoped here lets StartCheck's guard pass on the first run.
            ProxiesData.status = ProxiesData.Status.Stoped;

            // ContinueWith without options runs whether download_blacklist completes or throws, so
            // BlacklistDownloaded fires in both cases, after an exception is logged. The exposed
            // task is the continuation, so it completes only after the event handlers return.
            Download_blacklist_task = Task.Run(action: download_blacklist).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    LoggerHelper.LogError(exception: task.Exception, message: "failed to load the blacklist for proxychecker");
                }

                BlacklistDownloaded?.Invoke();
            });
        }

        public Task Download_blacklist_task { get; }

        public event Action<string> Report;

        public event Action CheckedUpdate;

        public event Action CheckingFinished;

        public event Action BlacklistDownloaded;

        public async Task StartCheck()
        {
            // A second call while a run is active returns at once without starting more workers.
            if (ProxiesData.status == ProxiesData.Status.Run)
            {
                return;
            }

            ProxiesData.status = ProxiesData.Status.Run;

            Report?.Invoke(Resources.checkProxy);
            // The counter and collections are reset and CheckedUpdate is raised, so listeners show
            // zero progress before any worker starts.
            ProxiesData.iCheckedProxy = 0;
            ProxiesData.Reset();
            CheckedUpdate?.Invoke();

            try
            {
                // One worker is started per proxy, and each worker loops over get_next_proxy until
                // it returns null. Workers that find the list already drained exit at once. All
                // workers share one CancellationTokenSource, which is stored next to each task so
                // KillThreadsAsync can reach it.
                var proxyCount = ProxiesData.Proxies.Count;
                var cts = new CancellationTokenSource();
                var token = cts.Token;

                for (var i = 0; i < proxyCount; i++)
                {
                    var task = Task.Run(async delegate
                    {
                        await check_async(token);
                    }, token);

                    ProxiesData.Tasks.Add((task, cts));
                }

                // Because of ConfigureAwait(false), the rest of this method, including
                // CheckingFinished, may run on a pool thread.
                await Task.WhenAll(ProxiesData.Tasks.Select(x => x.Task)).ConfigureAwait(false);

                ProxiesData.SetStoped();
                ProxiesData.Tasks.Clear();

                CheckingFinished?.Invoke();
            }
            catch (Exception exception)
            {
                // A worker ended by cancellation makes WhenAll throw and lands here. After a stop
                // the message is reported, and CheckingFinished comes from StopCheck rather than
                // from this method.
                Report?.Invoke(exception.Message);
            }
        }

        private void DownloadProxyDatabase()
        {
            // The archive is downloaded to a temp file and extracted into the CSV directory. Any
            // earlier directory is deleted first, because ExtractToDirectory throws when a target
            // file already exists.
            var format = "PX11LITECSV";
            var url = "https://www.ip2location.com/download/?" +
                      $"token=YOUR_IP2LOCATION_TOKEN&file={format}";

            using (var webClient = new WebClient())
            {
                if (Directory.Exists(CSV))
                {
                    Directory.Delete(CSV, true);
                }

                var tempFilePath = Path.GetTempFileName();
                try
                {
                    // A failed download or extraction is swallowed and leaves no directory. The
                    // temp file is deleted either way after the try block.
                    webClient.DownloadFile(url, tempFilePath);
                    ZipFile.ExtractToDirectory(tempFilePath, CSV);
                }
                catch
                {
                    //Ignore
                }

                File.Delete(tempFilePath);
            }
        }

        private void download_blacklist()
        {
            // Fills _blacklist from two sources. For each source, only a WebException triggers the
            // fallback to the bundled resource copy after logging. Any other exception ends the
            // method and is left to the continuation set up in the constructor.
            using (var webClient = new WebClient())
            {
                var url1 = "https://lists.blocklist.de/lists/all.txt";
                var success1 = true;

                try
                {
                    // Each line of the downloaded text becomes a key. TryAdd ignores lines that
                    // are already present.
                    var blacklist1 = webClient.DownloadString(url1).Split('\n');

                    foreach (var one in blacklist1)
                    {
                        _blacklist.TryAdd(key: one, value: byte.MinValue);
                    }
                }
                catch (WebException exception1)
                {
                    success1 = false;

                    var message1 = $"failed to download the blacklist for proxychecker from {url1}";
                    LoggerHelper.LogError(exception: exception1, message: message1);
                }

                if (!success1)
                {
                    var blacklist1Local = Resources.blacklist1.Split('\n');

                    foreach (var one in blacklist1Local)
                    {
                        _blacklist.TryAdd(key: one, value: byte.MinValue);
                    }
                }

                var url = "https://myip.ms/files/blacklist/general/full_blacklist_database.zip";
                var localFilePath = Path.GetTempFileName();
                var success2 = true;

                try
                {
                    webClient.DownloadFile(address: url, fileName: localFilePath);
                }
                catch (WebException exception2)
                {
                    success2 = false;

                    // The empty file from GetTempFileName is removed here, because the fallback
                    // branch returns before the cleanup at the end of the method.
                    File.Delete(path: localFilePath);

                    var message2 = $"failed to download the blacklist for proxychecker from {url}";
                    LoggerHelper.LogError(exception: exception2, message: message2);
                }

                if (!success2)
                {
                    // Both the resource copy and the downloaded file have their first 15 lines
                    // skipped. Only the text before the first tab on each remaining line is stored
                    // as a key.
                    var blacklistLocal2 = Resources.blacklist2.Split('\n').ToList().Skip(count: 15);

                    foreach (var oneSplited in blacklistLocal2.Select(one => one.Split('\t')).Where(oneSplited => oneSplited.Any()))
                    {
                        _blacklist.TryAdd(key: oneSplited[0], value: byte.MinValue);
                    }

                    return;
                }

                // The archive is extracted straight into the temp folder and is expected to yield
                // this file. A stale copy is deleted first because ExtractToDirectory throws when
                // a file already exists.
                var extractPath = Path.Combine(Path.GetTempPath(), "full_blacklist_database.txt");

                if (File.Exists(extractPath))
                {
                    File.Delete(path: extractPath);
                }

                ZipFile.ExtractToDirectory(sourceArchiveFileName: localFilePath, destinationDirectoryName: Path.GetTempPath());

                var blacklist2 = File.ReadLines(extractPath).ToList().Skip(count: 15);

                foreach (var oneSplited in blacklist2.Select(one => one.Split('\t')).Where(oneSplited => oneSplited.Any()))
                {
                    _blacklist.TryAdd(key: oneSplited[0], value: byte.MinValue);
                }

                File.Delete(path: localFilePath);

                File.Delete(path: extractPath);
            }
        }

        /// <summary>
        /// Setting the status first makes each worker's loop condition false once its current proxy
        /// is finished. Cancellation then runs in the background, so this method returns without
        /// waiting for the workers. CheckingFinished is raised even when no run was active.
        /// </summary>
        public void StopCheck()
        {
            if (ProxiesData.status == ProxiesData.Status.Run)
            {
                ProxiesData.SetStoped();
                Task.Run(KillThreadsAsync);
                Report?.Invoke(Resources.stopCheckingStatus);
            }

            CheckingFinished?.Invoke();
        }

        public bool isStoped()
        {
            return ProxiesData.status == ProxiesData.Status.Stoped;
        }

        public bool in_blacklist(string ip)
        {
            var ips = ip.Split(':');

            if (ips.Length < 1)
            {
                return false;
            }

            return _blacklist.ContainsKey(key: ips[0]);
        }

        private static async Task KillThreadsAsync()
        {
            // Every stored entry holds the same source, so the first Cancel already signals all
            // workers.
            foreach (var cts in ProxiesData.Tasks.Select(x => x.cts))
            {
                cts.Cancel();
            }

            await Task.WhenAll(ProxiesData.Tasks.Select(x => x.Task));
            ProxiesData.Tasks.Clear();
        }

        private HttpClient get_httpclient(WebProxy proxy)
        {
            // The client owns its handler because disposeHandler is true, so disposing the client
            // also releases the proxy connection. The server timeout (iConnectTimeout) bounds each
            // test request.
            var handler = new HttpClientHandler { Proxy = proxy };

            var httpClient = new HttpClient(handler, disposeHandler: true)
            {
                Timeout = TimeSpan.FromMilliseconds(value: ProxiesData.iConnectTimeout)
            };

            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(ProxiesData.sUserAgent);

            return httpClient;
        }

        /// <summary>
        /// Worker loop that takes one proxy at a time from the shared queue until the queue is
        /// empty, the token is cancelled or the status is Stoped.
        /// </summary>
        private async Task check_async(CancellationToken token)
        {
            while (!token.IsCancellationRequested && !isStoped())
            {
                var curProxy = ProxiesData.get_next_proxy();
                if (curProxy == null)
                {
                    return;
                }

                var is_fail = false;

                // Each proxy gets up to iQuality attempts, and the check at the top of the loop
                // leaves after the first successful attempt. If iQuality is zero or less, no
                // attempt runs and the proxy is neither counted nor classified.
                for (var i = 0; i < ProxiesData.iQuality; i++)
                {
                    if (i > 0 && !is_fail)
                    {
                        break;
                    }

                    HttpClient http_client_get = null;
                    HttpClient http_client_post = null;
                    is_fail = false;

                    try
                    {
                        // These fields are reset to -1 so that values from an earlier failed
                        // attempt do not carry over. A field stays at -1 when its step does not
                        // complete.
                        curProxy.TimeConnectByGet = -1;
                        curProxy.TimeConnectByPost = -1;
                        curProxy.Ping = -1;

                        // A request error, or a missing field in the response, throws and fails
                        // the whole attempt before the ping is tried. StatusPing takes the status
                        // string from the geolocation response, and it is set only when the ping
                        // succeeds.
                        var (country, statusCountry) = await get_ip_info_async(curProxy.IP, token);
                        curProxy.Country = country;

                        if (try_get_ping(curProxy.IP, out var ping))
                        {
                            curProxy.Ping = ping;
                            curProxy.StatusPing = statusCountry;
                        }

                        curProxy.Anonym = try_anonymous_check(ip: curProxy.IP.Split(':')[0]);

                        // Returns null when no configured scheme reaches the test site, and that
                        // fails the attempt.
                        var proxy = await get_proxy_instance_async(curProxy.IP, token);
                        if (proxy == null)
                        {
                            throw new ArgumentNullException(paramName: "fail define proxy");
                        }

                        curProxy.ProxyType = proxy.Address.Scheme;

                        // Both parallel tests write this flag, and they only ever set it to true,
                        // so a failure in either test marks the attempt as failed.
                        var throw_exception = false;

                        var task_get = Task.Run(async delegate
                        {
                            try
                            {
                                http_client_get = get_httpclient(proxy);
                                var (result, timeConnect, status) = await try_check_get_async(http_client_get, token);
                                curProxy.TimeConnectByGet = timeConnect;
                                curProxy.StatusCode = status;

                                if (!result)
                                {
                                    throw_exception = true;
                                }
                            }
                            catch
                            {
                                throw_exception = true;
                            }
                        }, token);

                        var task_post = Task.Run(async delegate
                        {
                            try
                            {
                                http_client_post = get_httpclient(proxy);

                                var (result, timeConnect, status) = await try_check_post_async(http_client_post, token);
                                curProxy.TimeConnectByPost = timeConnect;
                                curProxy.StatusPostCode = status;
                                curProxy.NonPost = !result;

                                if (!result)
                                {
                                    throw_exception = true;
                                }
                            }
                            catch
                            {
                                throw_exception = true;
                            }
                        }, token);

                        // Each task catches its own exceptions, so WhenAll always waits for both
                        // tests before the flag is read.
                        await Task.WhenAll(task_get, task_post);

                        if (throw_exception)
                        {
                            // Throwing here jumps into the shared catch block that marks the
                            // attempt as failed.
                            throw new ArgumentNullException(paramName: "fail");
                        }

                        // The proxy is added only if its IP is not already in GoodProxies.
                        // WriteToFile also skips an IP that already appears as a line in the file.
                        if (ProxiesData.GoodProxies.All(pr => pr.IP != curProxy.IP))
                        {
                            ProxiesData.GoodProxies.Add(curProxy);
                            if (ProxiesData.bSaveGoodProxytoFile)
                            {
                                WriteToFile(ProxiesData.sPathToFileFoGoodProxy, curProxy.IP);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        is_fail = true;
                    }
                    finally
                    {
                        http_client_get?.Dispose();

                        http_client_post?.Dispose();

                        // Counting and bad-listing happen once per proxy: on the first success or
                        // on the last attempt. For example, with iQuality = 3 and every attempt
                        // failing, attempts 0 and 1 skip this block and attempt 2 counts the proxy
                        // and adds it to BadProxies.
                        if (i == ProxiesData.iQuality - 1 || !is_fail)
                        {
                            Interlocked.Increment(ref ProxiesData.iCheckedProxy);
                            CheckedUpdate?.Invoke();

                            // A proxy that passed is bad-listed only when its IP is absent from
                            // GoodProxies.
                            if (is_fail || ProxiesData.GoodProxies.All(pr => pr.IP != curProxy.IP))
                            {
                                if (ProxiesData.BadProxies.All(pr => pr.IP != curProxy.IP))
                                {
                                    ProxiesData.BadProxies.Add(curProxy);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the file if it is missing. Returns false when the ip already appears as a whole
        /// line or when any IO step throws, and returns true after appending the ip.
        /// </summary>
        public bool WriteToFile(string path, string ip)
        {
            lock (_fileLock)
            {
                try
                {
                    if (!File.Exists(path))
                    {
                        File.Create(path).Dispose();
                    }

                    if (File.ReadLines(path).Contains(ip))
                    {
                        return false;
                    }

                    File.AppendAllText(path, ip + Environment.NewLine);
                }
                catch
                {
                    return false;
                }

                return true;
            }
        }

        private anonymity_level try_anonymous_check(string ip)
        {
            // When there is no row or no proxy type, the result is the default anonymity_level
            // value.
            var row = get_row_by_ip(ip);

            return row?.Proxy_Type?.convert_to_anonymity_level() ?? default(anonymity_level);
        }

        private ProxyResultExtended get_row_by_ip(string ip)
        {
            // The bundled database is opened from an in-memory copy of the resource on every call
            // and disposed after a single lookup by bare IP.
            using (var db = new LiteDatabase(new MemoryStream(Resources.IP2PROXY_LITE_PX11)))
            {
                var proxies = db.GetCollection<ProxyResultExtended>(name: "proxies");

                return proxies.FindById(id: ip);
            }
        }

        private async Task<(string, string)> get_ip_info_async(string ip, CancellationToken token)
        {
            using (var client = new HttpClient())
            {
                // The port is stripped before the request. If a field is missing from the
                // response, the string cast yields null and Trim throws, which fails the caller's
                // attempt.
                var response = await client.GetAsync(requestUri: "http://ip-api.com/json/" + ip.Split(':')[0], cancellationToken: token);
                var json = JObject.Parse(json: await response.Content.ReadAsStringAsync());

                var country = ((string)json[propertyName: "country"]).Trim();
                var status = ((string)json[propertyName: "status"]).Trim();

                return (country, status);
            }
        }

        private async Task<(bool isSuccessful, long statusTime, string connectionStatus)> try_check_post_async(HttpClient httpClient, CancellationToken token)
        {
            // The elapsed time runs until a response arrives or an exception is thrown. Only an
            // exception sets result to false, so any HTTP status, including an error status,
            // counts as success. On failure the status text ends with an empty code.
            var stopwatch = Stopwatch.StartNew();

            var result = true;

            HttpResponseMessage response = null;

            try
            {
                response = await httpClient.PostAsync("https://httpbin.org/post", content: new StringContent(string.Empty), cancellationToken: token);
            }
            catch (Exception)
            {
                result = false;
            }

            var connectStatus = "POST: " + response?.StatusCode;

            return (result, stopwatch.ElapsedMilliseconds, connectStatus);
        }

        private async Task<(bool isSuccessful, long statusTime, string connectionStatus)> try_check_get_async(HttpClient httpClient,
            CancellationToken token)
        {
            // Mirrors the POST check: the time runs until a response or an exception, only an
            // exception marks failure, and the status text is empty after "GET: " when no response
            // arrived.
            var stopwatch = Stopwatch.StartNew();

            var result = true;

            HttpResponseMessage response = null;

            try
            {
                response = await httpClient.GetAsync("https://httpbin.org/get", token);
            }
            catch
            {
                result = false;
            }

            var connectStatus = "GET: " + response?.StatusCode;

            return (result, stopwatch.ElapsedMilliseconds, connectStatus);
        }

        private bool try_get_ping(string ip, out long ping)
        {
            using (var pinger = new Ping())
            {
                // The ping value comes from a stopwatch around the whole Send call with a 10
                // second timeout, and it is written even when the reply is not a success. Errors
                // that Send throws are caught by the caller as a failed attempt.
                var buffer = new byte[4];

                var timer = Stopwatch.StartNew();
                var reply = pinger.Send(hostNameOrAddress: ip.Split(':')[0], timeout: 10000, buffer: buffer);

                ping = timer.ElapsedMilliseconds;

                return reply.Status == IPStatus.Success;
            }
        }

        private async Task<WebProxy> get_proxy_instance_async(string ip, CancellationToken token)
        {
            // Schemes are tried in the order of TypeProxies, lowercased, with each one replacing
            // the scheme of the address built from ip. Any response from the test site accepts the
            // scheme, and only an exception or timeout rejects it.
            foreach (var scheme in ProxiesData.TypeProxies.Select(x => x.ToLower()))
            {
                var proxy = new WebProxy();
                var uriBuilder = new UriBuilder(uri: ip)
                {
                    Scheme = scheme
                };
                proxy.Address = uriBuilder.Uri;

                var issuccess = true;

                try
                {
                    var httphandler = new HttpClientHandler
                    {
                        Proxy = proxy
                    };

                    using (var httpClient = new HttpClient(handler: httphandler, disposeHandler: true))
                    {
                        httpClient.Timeout = TimeSpan.FromMilliseconds(value: ProxiesData.iProxyConnectTimeout);

                        await httpClient.GetAsync(requestUri: new Uri(uriString: "https://google.com/"), cancellationToken: token);
                    }
                }
                catch
                {
                    issuccess = false;
                }

                if (issuccess)
                {
                    return proxy;
                }
            }

            return null;
        }
    }
}
