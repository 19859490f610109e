using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One site served by serve.sh from the project's root, after the SQL Server stand-in, as the
    /// README starts them, for the life of a test class; one browser's cookies.
    /// </summary>
    public class Site : IDisposable
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        static Process standIn;
        readonly Process host;
        readonly HttpClient client;
        public readonly CookieContainer Cookies = new CookieContainer();

        /// <summary>The address of the last response, after any redirects.</summary>
        public Uri Location { get; private set; }

        protected Site(string folder, int port, string page)
        {
            StartStandIn();
            host = Start("bash", "serve.sh " + folder + " " + port);
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            WaitFor(() => client.GetAsync(page).Result.EnsureSuccessStatusCode()); // the first request compiles the pages
        }

        /// <summary>Starts the SQL Server stand-in unless it runs already.</summary>
        public static void StartStandIn()
        {
            lock (Root)
            {
                try
                {
                    new TcpClient("127.0.0.1", 1433).Close();
                    return;
                }
                catch (SocketException) { }
                standIn = Start("dotnet", "stubs/SqlServer/bin/SqlServer.dll");
                AppDomain.CurrentDomain.DomainUnload += (sender, e) => standIn.Kill();
                WaitFor(() => new TcpClient("127.0.0.1", 1433).Close());
            }
        }

        static Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments) { WorkingDirectory = Root, UseShellExecute = false });
        }

        static void WaitFor(Action attempt)
        {
            for (int tries = 0; ; tries++)
            {
                try
                {
                    attempt();
                    return;
                }
                catch (Exception) when (tries < 600)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public string Get(string path)
        {
            return Read(client.GetAsync(path).Result);
        }

        /// <summary>Posts the page's form back as a browser does: its hidden fields, then the fields given as name, value.</summary>
        public string PostBack(string path, params string[] fields)
        {
            var form = Regex.Matches(Get(path), "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return Read(client.PostAsync(path, new FormUrlEncodedContent(form)).Result);
        }

        string Read(HttpResponseMessage response)
        {
            Location = response.RequestMessage.RequestUri;
            return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        static string FindRoot(string folder)
        {
            return File.Exists(Path.Combine(folder, "serve.sh")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/')));
        }

        public void Dispose()
        {
            Start("kill", "-TERM " + host.Id).WaitForExit();
            host.WaitForExit();
        }
    }

    /// <summary>Tests of one site, which starts once for the class.</summary>
    public abstract class SiteTests<TSite> : IClassFixture<TSite> where TSite : Site
    {
        protected readonly Site site;

        protected SiteTests(TSite site)
        {
            this.site = site;
        }
    }
}
