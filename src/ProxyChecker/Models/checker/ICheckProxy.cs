/*
 * Declares a proxy checker: starting and stopping a check, a blacklist lookup by IP, writing an IP
 * to a file, the blacklist download task and progress events.
 */
using System;
using System.Threading.Tasks;

namespace ProxyChecker.Models.checker
{
    /// <summary>
    /// Алгоритм проверки списка прокси и чёрных списков
    /// </summary>
    public interface ICheckProxy
    {
        Task Download_blacklist_task { get; }

        event Action<string> Report;

        event Action CheckedUpdate;

        event Action CheckingFinished;

        event Action BlacklistDownloaded;

        Task StartCheck();

        void StopCheck();

        bool in_blacklist(string ip);

        bool WriteToFile(string path, string ip);
    }
}
