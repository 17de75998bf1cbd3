/*
 * Works on the static _parserData. Adding a source downloads its URL, matches the pattern against
 * the page, and saves the pair into Settings.Default.SourceList as a flat sequence of URL and
 * pattern. A later Init reads the saved pairs back and downloads them again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ProxyChecker.Properties;
using Xunit;

namespace ProxyChecker.Tests
{
    public sealed class SourceTests : PluginTest
    {
        /// <summary>
        /// Matches four dot-separated groups of up to three digits and a port of up to five digits;
        /// the range of each number is not checked.
        /// </summary>
        private const string Pattern = @"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,5}\b";

        [Fact]
        public async Task SourcesAreAddedDeletedAndCleared()
        {
            using (var first = new LocalServer("192.0.2.1:8080 198.51.100.2:3128"))
            using (var second = new LocalServer("203.0.113.3:1080"))
            {
                var sources = Plgn_ProxyChecker_Object._parserData;
                // A pattern that does not parse throws and leaves no source behind to be saved.
                Assert.ThrowsAny<ArgumentException>(() => sources.AddSource(first.Url, "("));
                sources.AddSource(first.Url, Pattern);
                sources.AddSource(second.Url, Pattern);
                // An empty URL is expected to add no proxies and save no source: the count is 2
                // from the first page plus 1 from the second.
                sources.AddSource("", Pattern);
                Assert.Equal("3", await Run("get_count_proxy"));
                // Each saved source takes two entries, its URL followed by its pattern.
                Assert.Equal(new[] { first.Url, Pattern, second.Url, Pattern }, Settings.Default.SourceList.Cast<string>());

                sources.DeleteSource(first.Url);
                Assert.Equal(second.Url, Assert.Single(sources._sourceList).Source);
                Assert.Equal(new[] { second.Url, Pattern }, Settings.Default.SourceList.Cast<string>());

                sources.ClearSources();
                Assert.Empty(sources._sourceList);
                Assert.Empty(Settings.Default.SourceList);
            }
        }

        [Fact]
        public async Task SavedSourceIsDownloadedAgainAtTheNextInit()
        {
            using (var page = new LocalServer("192.0.2.1:8080 198.51.100.2:3128"))
            {
                Plgn_ProxyChecker_Object._parserData.AddSource(page.Url, Pattern);
                // Emptying the list first means the count after the new Init can only come from
                // downloading the saved source again.
                await Run("clear_proxy");

                // The page is still being served inside the using block, and _parserData is
                // static, so the new object's sources are read through the class.
                new Plgn_ProxyChecker_Object().Init(new Host.Program.Connector(ScriptFolder));
                Assert.Equal(page.Url, Assert.Single(Plgn_ProxyChecker_Object._parserData._sourceList).Source);
                Assert.Equal("2", await Run("get_count_proxy"));
            }
        }
    }
}
