using ProxyChecker.Enumerations;

namespace ProxyChecker.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Тип прокси из базы IP2Proxy в уровень анонимности. Сети, скрывающие адрес (VPN, TOR,
        /// CPN), - elite; публичные, веб- и резидентные прокси - anonymous; дата-центры, поисковые
        /// роботы и корпоративные сети - transparent; иное - unknown.
        /// </summary>
        public static anonymity_level convert_to_anonymity_level(this string proxyType)
        {
            switch (proxyType?.Trim().ToUpperInvariant())
            {
                case "VPN":
                case "TOR":
                case "CPN":
                    return anonymity_level.elite;
                case "PUB":
                case "WEB":
                case "RES":
                    return anonymity_level.anonymous;
                case "DCH":
                case "SES":
                case "EPN":
                    return anonymity_level.transparent;
                default:
                    return anonymity_level.unknown;
            }
        }
    }
}
