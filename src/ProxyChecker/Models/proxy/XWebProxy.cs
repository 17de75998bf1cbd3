/*
 * Holds one proxy and its check results: only the IP is fixed, through the constructor, and every
 * other property keeps its default until something sets it.
 */
using ProxyChecker.Enumerations;

namespace ProxyChecker.Models.proxy
{
    /// <summary>
    /// Прокси в виде строки "ip:port"; пока его не проверили, анонимность неизвестна.
    /// </summary>
    public sealed class XWebProxy : IXWebProxy
    {
        public XWebProxy(string ip)
        {
            IP = ip;
        }

        public string IP { get; }
        public long TimeConnectByGet { get; set; }
        public long TimeConnectByPost { get; set; }
        public long Ping { get; set; }
        public string Country { get; set; }
        public string StatusPing { get; set; }
        public string StatusCode { get; set; }
        public string StatusPostCode { get; set; }
        public string ProxyType { get; set; }
        public anonymity_level Anonym { get; set; }
        public bool NonPost { get; set; }
        /// <summary>
        /// Only anonymous and elite count; unknown, the enum's first value and so the default, and
        /// transparent give false, as for a proxy never checked.
        /// </summary>
        public bool isAnonym => Anonym == anonymity_level.anonymous || Anonym == anonymity_level.elite;
    }
}
