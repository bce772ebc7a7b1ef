/*
 * Tests the log4net analytics appender end to end. Each test logs one message through a repository
 * configured from XML, then reads back the HTTP body the appender posted to a local HttpListener.
 * PostedBody owns the listener and the repository for a single hit, so each call stands alone. The
 * asserts check the query-string fields that the message's properties produce.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Repository;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The analytics appender, configured as a program configures it, posting to a listener on
    /// this machine.
    /// </summary>
    public class AnalyticsAppenderTests
    {
        /// <summary>
        /// {0} is filled with the listener's port, so the appender posts to /collect on loopback;
        /// only the 'Analytics' logger is wired to it.
        /// </summary>
        private const string ConfigFormat =
            "<log4net><appender name='Analytics'" +
            " type='Log4net.GALogAnalytics.LogAnalyticsAppender, Log4net.GALogAnalytics'>" +
            "<requestUriString value='http://127.0.0.1:{0}/collect' /></appender>" +
            "<logger name='Analytics'><appender-ref ref='Analytics' /></logger></log4net>";

        /// <summary>
        /// Logs the message to the "Analytics" logger of a repository configured with the appender
        /// posting to a listener on an ephemeral port, and returns the body the listener received.
        /// </summary>
        private static string PostedBody(object message)
        {
            // Binding a TcpListener to port 0 lets the OS pick a free port; it is stopped at once
            // so HttpListener can take that port for its prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            try
            {
                XmlDocument config = new XmlDocument();
                config.LoadXml(string.Format(ConfigFormat, port));
                // A new repository under a fresh GUID name keeps each call's appender apart from
                // earlier calls and from the default repository.
                ILoggerRepository repository = LogManager.CreateRepository(Guid.NewGuid().ToString());
                XmlConfigurator.Configure(repository, config.DocumentElement);
                // The wait for a request starts before the event is logged, so the post that the
                // log call triggers is the one awaited.
                Task<HttpListenerContext> hit = listener.GetContextAsync();
                LogManager.GetLogger(repository.Name, "Analytics").Logger.Log(null, Level.Notice, message, null);
                // Ten seconds at most; a timeout fails the test instead of blocking forever on
                // hit.Result.
                Assert.True(hit.Wait(10000), "no hit reached the listener");
                string body = new StreamReader(hit.Result.Request.InputStream).ReadToEnd();
                // Closing the response answers the appender's request before the listener is
                // closed.
                hit.Result.Response.Close();
                return body;
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void LoggedEventReachesCollectorWithItsFields()
        {
            // Shaped as the GUI library's feature-tree and camera-selection events.
            string body = PostedBody(new { _category = "FeatureTree", _action = "Update Node", _label = "Gain=5", _dn = "Model-1" });
            Assert.StartsWith("v=1&", body);
            Assert.Contains("&t=event&", body);
            Assert.Contains("&ec=FeatureTree&ea=Update Node&el=Gain=5&ev=", body);
            Assert.EndsWith("&cd1=Model-1", body);

            // The '&' in the label is percent-encoded as %26, so it cannot split the query string.
            body = PostedBody(new { category = "CameraSelectionControl", action = "Refresh", label = "A&B", version = "Model-2" });
            Assert.Contains("&ec=CameraSelectionControl&ea=Refresh&el=A%26B&ev=", body);
            Assert.EndsWith("&cd1=Model-2", body);
        }

        [Fact]
        public void EventWithoutFieldsPostsOnlyTheBaseHit()
        {
            // A plain string carries no category, action, label or dimension values, so only the
            // base event fields are posted.
            string body = PostedBody("Camera selected");
            Assert.Contains("&t=event&", body);
            Assert.Contains("&ev=", body);
            Assert.DoesNotContain("&ec=", body);
            Assert.DoesNotContain("&ea=", body);
            Assert.DoesNotContain("&el=", body);
            Assert.DoesNotContain("&cd1=", body);
        }
    }
}
