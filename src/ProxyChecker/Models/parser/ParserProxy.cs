/*
 * Loads proxy address strings from a web page, a file or a block of text into the shared
 * ProxiesData store. Each loader passes every candidate to ProxiesData.AddProxy and then calls
 * DedupeProxies once. It returns the number of candidates passed on. That count can exceed the
 * proxies finally kept, since AddProxy drops strings that are not a valid URI and deduplication
 * drops repeated IPs.
 */
using ProxyChecker.Models.proxiesData;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using XHEPluginsCommon.Tools;

namespace ProxyChecker.Models.parser
{
    public sealed class ParserProxy : IParserProxy
    {
        public ParserProxy()
        {

        }

        public int ParseProxyFromUrl(string url, string regExPattern)
        {

            using (WebClient client = new WebClient())
            {
                // Response text is decoded as UTF-8.
                client.Encoding = System.Text.Encoding.UTF8;
                string html;
                try
                {
                    html = client.DownloadString(url);
                }
                catch (WebException)
                {
                    // Only download failures are absorbed here; an invalid pattern or other
                    // exception propagates to the caller.
                    return 0;
                }
                int count = 0;
                // The whole text of each match becomes one candidate, with capture groups ignored,
                // so the pattern must match the full address.
                foreach (Match m in Regex.Matches(html, regExPattern))
                {
                    ProxiesData.AddProxy(m.Value);
                    count++;
                }
                ProxiesData.DedupeProxies();
                return count;
            }

        }

        /// <summary>
        /// Returns 0 for a missing file. Any read error part way through is logged and keeps the
        /// count of lines added so far.
        /// </summary>
        public int LoadProxiesFromFile(string pathFile)
        {

            if (!File.Exists(pathFile)) return 0;

            int count = 0;
            try
            {
                var lines = File.ReadLines(pathFile);
                // Distinct compares exact strings with no trimming, so lines differing only in
                // surrounding spaces both pass on.
                var distinctLines = lines
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct();

                foreach (var line in distinctLines)
                {
                    ProxiesData.AddProxy(line);
                    count++;
                }
                ProxiesData.DedupeProxies();
            }
            catch (Exception exception)
            {
                LoggerHelper.LogError(exception: exception, message: $"failed to read the proxies for proxychecker from {pathFile}");
            }

            return count;
        }

        public int LoadProxiesFromString(string str)
        {
            // Split with no arguments breaks on any whitespace, so spaces, tabs and newlines all
            // separate candidates; empty pieces from runs of whitespace are filtered out.
            var lines = str.Split().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct();

            int count = 0;
            foreach (var line in lines)
            {
                ProxiesData.AddProxy(line);
                count++;
            }

            ProxiesData.DedupeProxies();

            return count;
        }
    }
}
