/*
 * Keeps the list of proxy source pages, each a URL with a regex, in application settings as one
 * flat string collection. Adding a source downloads and parses it at once through the shared
 * parser. Adding, deleting and clearing each save the whole list and then raise the matching
 * event. The constructor reloads saved pairs through AddSource, so every saved source is fetched
 * again and the list is re-saved after each pair; events raised there reach no handler, since none
 * can subscribe before construction ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ProxyChecker.Properties;

namespace ProxyChecker.Models.parser
{
    public sealed class ParserData : IParserData
    {
        public List<IProxiesSource> _sourceList { get; set; }

        public event Action<IProxiesSource> add_source;
        public event Action<IProxiesSource> remove_source;
        public event Action clear_source;

        public ParserData()
        {
            _sourceList = new List<IProxiesSource>();

            LoadSourceList();
        }


        public void ClearSources()
        {
            _sourceList.Clear();
            SaveSourceList();
            clear_source?.Invoke();
        }

        public void AddSource(string sSrc, string sReg)
        {
            if (sSrc == "" || sReg == "") return;

            var proxSrc = new ProxiesSource(sSrc, sReg);

            // Downloads and parses the page synchronously, and the result count is ignored. The
            // source is kept even when the download fails, but a pattern or address that throws
            // leaves the list unchanged.
            Plgn_ProxyChecker_Object._parserProxy.ParseProxyFromUrl(sSrc, sReg);
            // Duplicates are not checked, so the same URL can be added twice; DeleteSource then
            // removes only the first match.
            _sourceList.Add(proxSrc);


            SaveSourceList();
            add_source?.Invoke(proxSrc);
        }

        public void DeleteSource(string sSrc)
        {
            if (sSrc == null) return;

            var proxSrc = GetSourceObj(sSrc);
            if (proxSrc == null) return;
            // Only the first source whose URL equals the argument is removed.
            _sourceList.Remove(proxSrc);

            SaveSourceList();
            remove_source?.Invoke(proxSrc);
        }

        private IProxiesSource GetSourceObj(string sSource)
        {
            // Match is an exact, case-sensitive string comparison on the URL only; the regex plays
            // no part.
            return _sourceList.FirstOrDefault(x => x.Source.Equals(sSource));
        }

        private StringCollection ToStringCollection()
        {
            StringCollection collection = new StringCollection();
            foreach(var source in _sourceList)
            {
                // Entries alternate as URL then regex, so two sources become four strings at
                // indexes 0 to 3, which LoadSourceList reads back two at a time.
                collection.Add(source.Source);
                collection.Add(source.Regex);
            }

            return collection;
        }

        public void LoadSourceList()
        {
            StringCollection saved = Settings.Default.SourceList;
            if(saved != null)
            {
                // Assumes an even count. An odd count would make saved[i+1] throw on the last entry.
                for(int i = 0; i < saved.Count; i+=2)
                {
                    // Each saved pair goes through AddSource, so loading also triggers a page
                    // download and a settings save per pair.
                    AddSource(saved[i], saved[i+1]);
                }
            }
        }

        private void SaveSourceList()
        {
            Settings.Default.SourceList = ToStringCollection();
            Settings.Default.Save();
        }
    }

    public sealed class ProxiesSource : IProxiesSource
    {
        public string Source { get; set; }
        public string Regex { get; set; }

        public ProxiesSource(string src, string reg)
        {
            Source = src;
            Regex = reg;
        }
    }
}
