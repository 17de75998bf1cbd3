namespace ProxyChecker.Models.parser
{
    /// <summary>
    /// Разбор прокси из файла, строки и страницы по ссылке
    /// </summary>
    public interface IParserProxy
    {
        int ParseProxyFromUrl(string url, string regExPattern);

        int LoadProxiesFromFile(string pathFile);

        int LoadProxiesFromString(string str);
    }
}
