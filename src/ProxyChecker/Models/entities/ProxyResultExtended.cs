/*
 * LiteDB record that stores a proxy's type, keyed by the proxy address as its document id.
 */
using LiteDB;

namespace ProxyChecker.Models.entities
{
    public sealed class ProxyResultExtended
    {
        [BsonId]
        public string IP_from { get; set; }
        public string Proxy_Type { get; set; }
    }
}
