/*
 * Filters proxy addresses by port. update parses a semicolon-separated list of single ports and
 * dash ranges into a set and a range list. is_valid then tests the part after the first colon
 * against them, in allow or deny mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProxyChecker.Models.filters
{
    internal sealed class port_filter
    {
        internal void update(string filter)
        {
            var ranges = filter.Split(';');
            // Both collections are cleared, so each call replaces the whole previous filter rather
            // than adding to it.
            _filter_hs.Clear();
            _filter_ranges.Clear();

            // Entries that fail to parse are skipped without error; for example
            // "80;8000-8080;x;1-2-3" gives the single port 80 and the range (8000, 8080).
            var parts = ranges.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Split('-'));

            foreach (var part in parts)
            {
                if (part.Length == 1)
                {
                    if (long.TryParse(part[0], out var a))
                    {
                        _filter_hs.Add(a);
                    }
                }
                else
                {
                    // Range bounds are not reordered, so "9000-8000" stores a range that no port
                    // can fall into.
                    if (part.Length == 2 && long.TryParse(part[0], out var a) && long.TryParse(part[1], out var b))
                    {
                        _filter_ranges.Add((a, b));
                    }
                }

            }
        }


        internal bool is_valid(string ip, string mode)
        {
            var ip_splt = ip.Split(':');
            if (ip_splt.Length >= 2)
            {
                var port = ip_splt[1];

                if (long.TryParse(port, out var iPort))
                {

                    bool listed = _filter_hs.Contains(iPort) || _filter_ranges.Any(x => iPort >= x.Item1 && iPort <= x.Item2);

                    // Any mode other than exactly "allow" behaves as a deny list.
                    if (mode == "allow")
                    {
                        return listed;
                    }

                    return !listed;
                }
            }

            // Addresses with no colon or a non-numeric port pass in both modes.
            return true;

        }

        private readonly HashSet<long> _filter_hs = new HashSet<long>();
        private readonly List<(long, long)> _filter_ranges = new List<(long, long)>();
    }


}
