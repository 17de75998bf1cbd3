namespace ProxyChecker.Models.parser
{
    /// <summary>
    /// Источник прокси: ссылка и регулярное выражение для разбора
    /// </summary>
    public interface IProxiesSource
    {
        string Source { get; set; }
        string Regex { get; set; }
    }
}
