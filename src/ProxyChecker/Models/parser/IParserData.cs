/*
 * Declares the editable list of proxy sources, each a link and a regular expression, with add,
 * delete and clear methods and an event for each change.
 */
using System;
using System.Collections.Generic;

namespace ProxyChecker.Models.parser
{
    /// <summary>
    /// Список источников прокси (ссылка и регулярное выражение)
    /// </summary>
    public interface IParserData
    {
        List<IProxiesSource> _sourceList { get; set; }

        event Action<IProxiesSource> add_source;
        event Action<IProxiesSource> remove_source;
        event Action clear_source;

        void AddSource(string sSrc, string sReg);

        void DeleteSource(string sSrc);

        void ClearSources();
    }
}
