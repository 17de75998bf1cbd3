/*
 * Starts a TCP listener on the loopback address at a port the system picks, and a background
 * accept loop hands each connection to its own task. That task reads request lines up to the first
 * blank one and counts the request. Unless the server was built with a null body, it then writes a
 * 200 response carrying that body and closes. The counter is shared by all serving tasks, so it is
 * raised with Interlocked and read with Volatile. Dispose stops the listener, which ends the
 * accept loop, and closes every accepted client, including silent connections still left open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ProxyChecker.Tests
{
    /// <summary>
    /// A server on 127.0.0.1 that answers every request with the same HTTP response, or, made
    /// silent, reads requests and never answers. It counts the requests it got; as a web proxy it
    /// sees the requests meant for outside servers.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port. Address reads the real port from
        /// LocalEndpoint once Start has run.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Holds every accepted client so Dispose can close connections a silent server never
        /// closes. It is locked because the accept loop and Dispose run on different threads.
        /// </summary>
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private readonly string _body;
        private int _requests;

        public LocalServer(string body)
        {
            _body = body;
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        /// <summary>
        /// With a null body, Serve returns right after counting and leaves the connection open
        /// until Dispose closes it.
        /// </summary>
        public static LocalServer Silent() => new LocalServer(null);

        public string Url => "http://" + Address + "/";

        public string Address => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        public int Requests => Volatile.Read(ref _requests);

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // Once Dispose calls Stop, the pending accept throws, and the catch below ends
                    // the loop without an error.
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                lock (_clients)
                    _clients.Add(client);
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                // Stops at the empty line that ends the headers, or at end of stream, where
                // ReadLine gives null. No request body is read.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                Interlocked.Increment(ref _requests);
                if (_body == null)
                    return;
                var body = Encoding.UTF8.GetBytes(_body);
                // Content-Length is the UTF-8 byte count, not the character count: a body of "é"
                // gives 2. Connection: close tells the client that the connection will not be
                // reused.
                var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                client.GetStream().Write(head, 0, head.Length);
                client.GetStream().Write(body, 0, body.Length);
                client.Close();
            }
            catch (IOException)
            {
            }
        }

        public void Dispose()
        {
            // Stopping the listener before closing clients ends AcceptAsync, so no new client is
            // added while the list is being closed.
            _listener.Stop();
            lock (_clients)
                _clients.ForEach(x => x.Close());
        }
    }
}
