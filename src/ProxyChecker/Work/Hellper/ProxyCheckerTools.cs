using ProxyChecker.Models.filters;
using ProxyChecker.Models.parser;
using ProxyChecker.Models.proxiesData;
using ProxyChecker.Models.proxy;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ProxyChecker.Work.Hellper
{
    /// <summary>
    /// Вспомогательные инструменты для работы с плагином
    /// </summary>
    internal static class ProxyCheckerTools
    {
        /// <summary>
        /// Добавление прокси из текстового файла
        /// </summary>
        /// <param name="path">путь к файлу с прокси</param>
        /// <returns>число добавленных прокси</returns>
        public static int AddProxiesFromFile([XHEPluginsCommon.Attributes.FilePath()]string path)
        {
            // Resolved first so the loader gets an absolute path; GetFullPath throws on null or
            // invalid paths rather than returning a count.
            path = System.IO.Path.GetFullPath(path);

            return Plgn_ProxyChecker_Object._parserProxy.LoadProxiesFromFile(path);
        }
        /// <summary>
        /// разобрать строку с прокси и добавить найденные прокси в список
        /// </summary>
        /// <param name="str_proxy">строка с прокси</param>
        /// <returns>число добавленных прокси</returns>
        public static int AddProxies([XHEPluginsCommon.Attributes.FilePath()] string str_proxy)
        {
            return Plgn_ProxyChecker_Object._parserProxy.LoadProxiesFromString(str_proxy);
        }
        /// <summary>
        /// скачать файл с сервера и добавить прокси из него в список
        /// </summary>
        /// <param name="url">ссылка на сервер где тестовый файл с прокси</param>
        /// <returns>число добавленных прокси</returns>
        public static int AddProxiesFromUrl(string url)
        {
            return Plgn_ProxyChecker_Object._parserProxy.ParseProxyFromUrl(url: url, regExPattern: @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,5}");
        }
        /// <summary>
        /// Очистка списка прокси
        /// </summary>
        /// <returns>true - успешно (но это не точно)</returns>
        public static bool ClearProxy()
        {
            ProxiesData.dataClear();
            return true;
        }
        /// <summary>
        /// Сохранение списка прокси
        /// </summary>
        /// <param name="path">путь к файлу</param>
        /// <param name="paramProxy">флаг указывающий какие прокси сохранять</param>
        /// <returns>true - если сохранил успешно</returns>
        public static bool SaveProxy([XHEPluginsCommon.Attributes.FilePath()] string path, string paramProxy = "all")
        {
            path = System.IO.Path.GetFullPath(path);
            var checkAlg = Plgn_ProxyChecker_Object._CheckAlg;
            bool bRes = true;
            bool findProxy = false;
            foreach (var proxy in GetProxyListByType(paramProxy))
            {
                findProxy = true;
                // A missing check algorithm counts as a failed write, so the result becomes false
                // for any non-empty list.
                if (!(checkAlg?.WriteToFile(path, proxy.IP) ?? false))
                    bRes = false;
            }
            // An empty subset returns false even though nothing failed; true needs at least one
            // proxy written and every write succeeding.
            return bRes && findProxy;
        }
        /// <summary>
        /// Число прокси в списке
        /// </summary>
        /// <param name="paramProxy">критерии</param>
        /// <returns>число прокси</returns>
        public static int GetCountProxy(string paramProxy = "all")
        {
            // Enumerates the whole subset each call; the filtered cases re-run their query every
            // time.
            return GetProxyListByType(paramProxy).Count();
        }
        /// <summary>
        /// Получить прокси по указанному номеру
        /// </summary>
        /// <param name="n">номер</param>
        /// <param name="paramProxy">где искать</param>
        /// <returns>прокси</returns>
        public static string GetProxy(string n, string paramProxy = "all")
        {
            int counter = 0;
            if (!int.TryParse(n, out int numb))
                return null;
            foreach (var proxy in GetProxyListByType(paramProxy))
            {
                counter++;
                // counter starts at 0 and is raised before the compare, which makes positions
                // 1-based; zero or negative n never matches.
                if (counter == numb)
                    return proxy.IP;
            }
            return null;
        }
        /// <summary>
        /// Самый быстрый прокси
        /// </summary>
        /// <param name="paramProxy">где искать</param>
        /// <returns>самый быстрый прокси</returns>
        public static string GetFastestProxy(string paramProxy = "all")
        {
            // Seeding with null lets the first proxy win; ties keep the earlier one because only a
            // strictly smaller time replaces it.
            var proxy = GetProxyListByType(paramProxy).Aggregate<IXWebProxy, IXWebProxy>(null, (a, x) => a == null || x.TimeConnectByGet < a.TimeConnectByGet ? x : a);

            return proxy?.IP ?? "";
        }
        /// <summary>
        /// Получить список прокси на основе заданного критерия
        /// </summary>
        /// <param name="paramProxy">критерий для отбора</param>
        /// <returns>отобранный список</returns>
        private static IEnumerable<IXWebProxy> GetProxyListByType(string paramProxy)
        {
            // A null or unknown paramProxy falls through to the full list.
            switch (paramProxy)
            {
                case "good":
                    return ProxiesData.GoodProxies;
                case "bad":
                    return ProxiesData.BadProxies;
                case "non_post":
                    return from x in ProxiesData.Proxies where x.NonPost select x;
                case "non_anonym":
                    // Compares with false explicitly, so proxies whose anonymity is not known yet
                    // are included only if isAnonym is false.
                    return from x in ProxiesData.Proxies where x.isAnonym == false select x;
                case "all":
                default:
                    return ProxiesData.Proxies;
            }
        }
        /// <summary>
        /// Запустить проверку списка прокси
        /// </summary>
        public static async Task<bool> Run()
        {
            // The null-conditional yields a null task when no algorithm exists; awaiting it would
            // throw, hence the check below.
            var checkTask = Plgn_ProxyChecker_Object._CheckAlg?.StartCheck();
            if (checkTask != null)
                await checkTask;
            return true;
        }
        /// <summary>
        /// остановить проверку списка прокси
        /// </summary>
        public static bool Stop()
        {
            Plgn_ProxyChecker_Object._CheckAlg?.StopCheck();
            return true;
        }
        /// <summary>
        /// задать качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)
        /// </summary>
        /// <param name="quality">качество</param>
        /// <returns>true - качество изменено, false - запись не изменена</returns>
        public static bool SetQualityTesting(string quality)
        {                        
            // Both a parse failure and a non-positive value keep the previous quality.
            if (int.TryParse(quality, out int iQuality) && iQuality>0)
            {
                ProxiesData.iQuality = iQuality;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Задать user agent строку
        /// </summary>
        /// <param name="userAgent">строка</param>
        /// <returns>true - если задал</returns>
        public static bool SetUserAgentString(string userAgent)
        {
            ProxiesData.sUserAgent = userAgent;

            return true;
        }
        /// <summary>
        /// Задать время подключения к прокси
        /// </summary>
        /// <param name="timeout">таймаут в мс</param>
        /// <returns>true - задал</returns>
        public static bool SetProxyTimeout(string timeout)
        {
            if (int.TryParse(timeout, out int iTimeout) && iTimeout>0)
            {
                ProxiesData.iProxyConnectTimeout = iTimeout;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Задать таймаут подключения к серверу по прокси
        /// </summary>
        /// <param name="timeout">таймаут в мс</param>
        /// <returns>задал - true</returns>
        public static bool SetServerTimeout(string timeout)
        {
            if (int.TryParse(timeout, out int iTimeout) && iTimeout>0)
            {
                ProxiesData.iConnectTimeout = iTimeout;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Проверяет прокси на нахождение в черных листах
        /// </summary>
        /// <param name="ip">прокси</param>
        /// <returns>true - в списках</returns>
        public async static Task<bool> ProxyInBlacklist(string ip)
        {
            var checkProxy = Plgn_ProxyChecker_Object._CheckAlg;
            if (checkProxy?.Download_blacklist_task != null)
                await checkProxy.Download_blacklist_task;
            return checkProxy?.in_blacklist(ip) ?? false;
        }
        /// <summary>
        /// Проверяет, можно ли использовать прокси со встроенным фильтром по портам
        /// </summary>
        /// <param name="ip">IP адрес прокси</param>
        /// <param name="portFilter">список портов</param>
        /// <param name="mode">Режим работы фильтра</param>
        /// <returns> can_use - True</returns>
        public static bool IsValidByPortFilter(string ip, string portFilter, string mode)
        {
            port_filter pf = new port_filter();
            pf.update(portFilter);
            return pf.is_valid(ip, mode);
        }
        /// <summary>
        /// Проверяет является ли прокси анонимной
        /// </summary>
        /// <param name="ip">прокси</param>
        /// <returns>true - анонимная</returns>
        public static bool ProxyIsAnonymous(string ip)
        {
            var proxy = ProxiesData.Proxies.FirstOrDefault(x => x.IP == ip);
            return proxy?.isAnonym ?? false;
        }

        /// <summary>
        /// Задает файл для записи хороших прокси
        /// </summary>
        /// <param name="path">полный путь</param>
        public static bool SetPathForGoodProxy([XHEPluginsCommon.Attributes.FilePath()] string path)
        {
            // Stored as an absolute path so later writes do not depend on the working directory at
            // save time.
            path = System.IO.Path.GetFullPath(path);

            ProxiesData.sPathToFileFoGoodProxy = path;

            return true;
        }
        /// <summary>
        /// Указать нужно ли сохранять хорошие прокси в заранее заданный файл
        /// </summary>
        /// <param name="save">флаг сохранения</param>
        public static bool SetSaveGoodProxyToFile(string save)
        {
            if (bool.TryParse(save, out bool bSave))
            {
                ProxiesData.bSaveGoodProxytoFile = bSave;
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// получить качество тестирования прокси (число проходов по списку прокси или другими словами сколько раз будет протестированно каждое прокси из списка)
        /// </summary>
        public static int GetQualityTesting()
        {
            return ProxiesData.iQuality;                        
        }
        /// <summary>
        /// получить юзер агент строку
        /// </summary>
        public static string GetUserAgentString()
        {
            return ProxiesData.sUserAgent;
        }        
        /// <summary>
        /// Получить время подключения к прокси
        /// </summary>        
        public static int GetProxyTimeout()
        {
            return ProxiesData.iProxyConnectTimeout;
        }
        /// <summary>
        /// Получить таймаут подключения к серверу по прокси
        /// </summary>        
        public static int GetServerTimeout()
        {
            return ProxiesData.iConnectTimeout;            
        }

        /// <summary>
        /// Получить путь к файлу с хорошими прокси
        /// </summary>
        public static string GetPathForGoodProxy()
        {
            return ProxiesData.sPathToFileFoGoodProxy;
        }
        /// <summary>
        /// Получить нужно ли сохранять хорошие прокси в заранее заданный файл
        /// </summary>
        public static bool GetSaveGoodProxyToFile()
        {
            return ProxiesData.bSaveGoodProxytoFile;
        }
    }    
}
