/*
 * Declares one listed proxy: a read-only IP string, the settable results of its check (GET and
 * POST connect times, ping, country, status codes, proxy type, anonymity level, a NonPost flag)
 * and a read-only isAnonym.
 */
using ProxyChecker.Enumerations;

namespace ProxyChecker.Models.proxy
{
    /// <summary>
    /// Прокси из списка и результаты его проверки
    /// </summary>
    public interface IXWebProxy
    {
        string IP { get; }
        long TimeConnectByGet { get; set; }
        long TimeConnectByPost { get; set; }
        long Ping { get; set; }
        string Country { get; set; }
        string StatusPing { get; set; }
        string StatusCode { get; set; }
        string StatusPostCode { get; set; }
        string ProxyType { get; set; }
        anonymity_level Anonym { get; set; }
        bool NonPost { get; set; }
        bool isAnonym { get; }
    }
}
