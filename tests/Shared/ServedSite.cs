using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Shared
{
    /// <summary>
    /// Serves a Web Forms site folder with the README's serve command (serve.sh) on 127.0.0.1 and a
    /// free port; Dispose stops serve.sh by its id, which stops nginx and fastcgi-mono-server4.
    /// </summary>
    public sealed class ServedSite : IDisposable
    {
        private readonly Process _serve;
        public readonly int Port;
        public readonly HttpClient Http;

        public ServedSite(string folder)
        {
            Port = FreePort();
            _serve = Process.Start(new ProcessStartInfo("/bin/bash", $"serve.sh \"{Path.Combine(Root, folder)}\" {Port}")
            {
                WorkingDirectory = Root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
            for (int i = 0; i < 600; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // nginx listens before Mono answers behind it: wait for an answer other than 502.
            for (int i = 0; i < 600; i++)
            {
                try { if (Http.GetAsync("").Result.StatusCode != System.Net.HttpStatusCode.BadGateway) return; }
                catch (AggregateException) { }
                Thread.Sleep(100);
            }
            Dispose();
            throw new InvalidOperationException("serve.sh did not answer on " + Port);
        }

        public string Url => $"http://127.0.0.1:{Port}/";

        /// <summary>The checkout's root: the folder that holds All.slnx.</summary>
        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "All.slnx"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Http.Dispose();
            if (!_serve.HasExited)
            {
                Process.Start("kill", "-TERM " + _serve.Id).WaitForExit();
                _serve.WaitForExit(10000);
            }
        }
    }
}
