/*
 * Treats two proxies as equal when their IP strings match, which lets DedupeProxies spot repeats
 * by IP alone.
 */
using ProxyChecker.Models.proxy;
using System.Collections.Generic;

namespace ProxyChecker.Models.proxy
{
    internal sealed class ProxyEqualityComparer : IEqualityComparer<IXWebProxy>
    {
        public bool Equals(IXWebProxy pr1, IXWebProxy pr2)
        {
            return pr1.IP == pr2.IP;
        }

        public int GetHashCode(IXWebProxy pr)
        {
            if (pr == null) return 0;
            // A null proxy or null IP hashes to 0, which keeps two null IPs, equal under Equals,
            // in one bucket.
            return pr.IP?.GetHashCode() ?? 0;
        }
    }
}
