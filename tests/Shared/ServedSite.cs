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
        private Process _serve;
        public int Port { get; private set; }
        public HttpClient Http { get; private set; }

        public ServedSite(string folder)
        {
            // serve.sh stops when nginx or Mono can't take its port (another server may take a free
            // port first), and Mono may be slow to answer on a busy machine: start again on a new port.
            for (int attempt = 1; ; attempt++)
            {
                Port = FreePort();
                _serve = Process.Start(new ProcessStartInfo("/bin/bash", $"serve.sh \"{Path.Combine(Root, folder)}\" {Port}")
                {
                    WorkingDirectory = Root,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                });
                Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
                // nginx listens before Mono answers behind it: wait for an answer other than 502.
                for (int i = 0; i < 900 && !_serve.HasExited; i++)
                {
                    try { if (Http.GetAsync("").Result.StatusCode != System.Net.HttpStatusCode.BadGateway) return; }
                    catch (AggregateException) { }
                    Thread.Sleep(100);
                }
                Dispose();
                if (attempt == 3) throw new InvalidOperationException("serve.sh did not answer on " + Port);
            }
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
