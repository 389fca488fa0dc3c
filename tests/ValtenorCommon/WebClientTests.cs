/*
 * Starts an HttpListener on a free loopback port that answers exactly two requests, each with a
 * UTF-8 body naming the requested path. It then downloads one string and one file through a
 * DefaultWebClient configured from user settings. The checks cover the decoded text, the file
 * written into new nested folders and the absence of a leftover .part file. They also cover the
 * configured user agent and the timeout taken from the settings. The server task must finish
 * within ten seconds, which shows that both requests arrived.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Valtenor.Common.Props;
using Valtenor.Common.Web;
using Xunit;

namespace Tests.ValtenorCommon {
    public class WebClientTests {
        private class WebSettingsProvider : IUserSettingsProvider {
            public void RegisterSettings(PropertiesSchemaBuilder builder) {
                builder.Add(WebConfigurationViaUserSettings.SettingDownloadTimeout, 5);
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system choose a free port, which is read and then released
        /// for the HttpListener.
        /// </summary>
        private static int FreePort() {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public async Task DownloadsTextAndFileFromLocalServerWithConfiguredUserAgent() {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            string seenUserAgent = null;
            var server = Task.Run(() => {
                // Serves exactly two requests; if one never arrives, the task stays blocked in
                // GetContext.
                for (int i = 0; i < 2; i++) {
                    HttpListenerContext ctx = listener.GetContext();
                    seenUserAgent = ctx.Request.UserAgent;
                    // The trailing non-ASCII character checks that the client decodes the body
                    // with the declared utf-8 charset.
                    byte[] body = Encoding.UTF8.GetBytes("tile " + ctx.Request.Url.AbsolutePath + " \u017e");
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            string dir = Path.Combine(Path.GetTempPath(), "web-test-" + Guid.NewGuid().ToString("N"));
            try {
                var settings = new SimpleUserSettings(new IUserSettingsProvider[] { new WebSettingsProvider() });
                // The second argument is the user agent that the server records.
                var configuration = new WebConfigurationViaUserSettings(settings, "Karta/test");
                using (var client = new DefaultWebClient(configuration)) {
                    IWebClient webClient = client;

                    string text = webClient.DownloadString(new Uri(prefix + "a.txt"), TimeSpan.FromSeconds(10));
                    string file = Path.Combine(dir, "5", "17", "10.png");
                    // The nested 5/17 folders do not exist yet; the download must create them.
                    webClient.DownloadFile(new Uri(prefix + "5/17/10.png"), TimeSpan.FromSeconds(10), file);

                    Assert.Equal("tile /a.txt \u017e", text);
                    Assert.Equal("tile /5/17/10.png \u017e", File.ReadAllText(file, Encoding.UTF8));
                    Assert.False(File.Exists(file + ".part"));
                    Assert.Equal("Karta/test", seenUserAgent);
                    // The download timeout of 5 declared in the settings shows up as five seconds
                    // of ReadWriteTimeout.
                    Assert.Equal(TimeSpan.FromSeconds(5), configuration.ReadWriteTimeout);
                }
                // WhenAny returns the server task only if both requests were served within ten
                // seconds.
                Assert.Same(server, await Task.WhenAny(server, Task.Delay(TimeSpan.FromSeconds(10))));
            } finally {
                // Closing the listener also ends a server task still waiting in GetContext.
                listener.Close();
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
