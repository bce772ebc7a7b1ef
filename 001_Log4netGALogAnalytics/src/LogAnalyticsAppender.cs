using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using log4net.Appender;
using System;
using log4net.Core;
using System.Net;
using System.Text;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Threading;
using System.Net.NetworkInformation;

namespace Log4net.GALogAnalytics
{

    /// <summary>
    /// Appender class that logs client logs to Google Analytics.
    /// The message passed into the appender must include the category, action, and label.
    /// </summary>
    public class LogAnalyticsAppender : AppenderSkeleton
    {
        private const string platform = "Release|x86";
        private const string mscVer = "VS2013";
        private string dataSource;
        /// <summary>
        /// The collect address the hits are posted to; log4net's configuration sets it with
        /// &lt;requestUriString value="..." /&gt;.
        /// </summary>
        public string RequestUriString { get; set; } = "https://www.google-analytics.com/collect";
        private readonly string trackId = "UA-000000000-0";

        /// <summary>
        /// Classifies the network once per appender instance, so a move between networks after
        /// construction is never reflected in later events. A failed ping gives "external"; only a
        /// PingException, or a host name that does not resolve, gives "unknown", and the call can
        /// block construction for up to one second.
        /// </summary>
        public LogAnalyticsAppender()
        {
            try
            {
                Ping pingSender = new Ping();
                PingReply reply = pingSender.Send("zone2.internal.example", 1000);
                if (reply.Status == IPStatus.Success)
                {
                    dataSource = "internal";
                }
                else
                {
                    dataSource = "external";
                }
            }
            catch (PingException)
            {
                dataSource = "unknown";
            }
            catch (System.Net.Sockets.SocketException)
            {
                // A name that does not resolve: .NET wraps it in a PingException, Mono does not.
                dataSource = "unknown";
            }
        }

        /// <summary>
        /// Validates the server certificate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="chain">The chain.</param>
        /// <param name="sslPolicyErrors">The SSL policy errors.</param>
        /// <returns>true for well formed certificates</returns>
        internal static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when the platform reported no policy errors at all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="loggingEvent">The logging event.</param>
        protected override void Append(LoggingEvent loggingEvent)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The process id is used as the client id, so each run looks like a separate client.
            int PID = Process.GetCurrentProcess().Id;
            string cid = PID.ToString();
            // Example: domain "App.exe" gives "App.exe-VS2013(Release|x86)".
            string appName = string.Format("{0}-{1}({2})", loggingEvent.Domain, mscVer, platform);
            string appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            int protocolVersion = 1;
            int accountId = 1;

            // initialize
            string category = "";
            string action = "";
            string label = "";
            string cameraModel = "";

            // find out what kind of Message object has been passed in
            // we are expecting one that as category, action, and label properties; the GUI library
            // names them _category, _action, _label, and the camera model _dn or version
            Type messageObjectType = loggingEvent.MessageObject.GetType();
            PropertyInfo propertyInfo;

            // look for each property
            propertyInfo = messageObjectType.GetProperty("category") ?? messageObjectType.GetProperty("_category");
            if (propertyInfo != null)
            {
                // A property that exists but holds null throws here, and the exception escapes
                // Append.
                category = propertyInfo.GetValue(loggingEvent.MessageObject, null).ToString();
            }

            propertyInfo = messageObjectType.GetProperty("action") ?? messageObjectType.GetProperty("_action");
            if (propertyInfo != null)
            {
                action = propertyInfo.GetValue(loggingEvent.MessageObject, null).ToString();
            }

            propertyInfo = messageObjectType.GetProperty("label") ?? messageObjectType.GetProperty("_label");
            if (propertyInfo != null)
            {
                label = propertyInfo.GetValue(loggingEvent.MessageObject, null).ToString();
            }

            propertyInfo = messageObjectType.GetProperty("cameraModel") ?? messageObjectType.GetProperty("_dn")
                ?? messageObjectType.GetProperty("version");
            if (propertyInfo != null)
            {
                cameraModel = propertyInfo.GetValue(loggingEvent.MessageObject, null).ToString();
            }

            // TimeStamp is the time the log event occurred
            // TimeSinceAppLaunch is number of minutes since the program started
            DateTime startTime = Process.GetCurrentProcess().StartTime;
            TimeSpan diff = loggingEvent.TimeStamp - startTime;
            // Rounds to the nearest minute, so an event 90 seconds after start reports 2.
            long TimeSinceAppLaunch = Convert.ToInt64(diff.TotalMinutes);

            string dataString = "";
            string dataFormat = "v={0}&aip={1}&an={2}&av={3}&t=event&tid={4}&cid={5}&ds={6}";
            dataString = string.Format(dataFormat, protocolVersion, accountId, appName, appVersion, trackId, cid, dataSource);

            // Only '&' is escaped before appending, so any other reserved character in a field
            // reaches the body unencoded. Empty fields are left out of the body entirely.
            if (category != "")
            {
                dataString += string.Format("&ec={0}", category.Replace("&", "%26"));
            }

            if (action != "")
            {
                dataString += string.Format("&ea={0}", action.Replace("&", "%26"));
            }

            if (label != "")
            {
                // Stripping "[SN:123] " means messages that differ only by that prefix report the
                // same label. The text must match the category name exactly.
                if (category == "SpinnakerNETGUI")
                {
                    // remove the [SN:xxx] string from the log message (if it is there)
                    // so it does not increase the unique count on the message string
                    string pattern = @"\[SN:[0-9]{1,}\] ";
                    label = System.Text.RegularExpressions.Regex.Replace(label, pattern, "");
                }
                dataString += string.Format("&el={0}", label.Replace("&", "%26"));
            }

            // The event value is always sent, even when category, action and label are all empty.
            dataString += string.Format("&ev={0}", TimeSinceAppLaunch);

            if (cameraModel != "")
            {
                dataString += string.Format("&cd1={0}", cameraModel.Replace("&", "%26"));
            }

            // Sets the process-wide callback, so every HTTPS request in the application uses this
            // check from here on, not only the ones made by this appender.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
            WebRequest request = WebRequest.Create(RequestUriString);
            request.ContentType = @"text/html";
            request.Method = @"POST";

            byte[] content = Encoding.UTF8.GetBytes(dataString);

            // The request is built on the logging thread but sent on a pool thread, so Append
            // returns without waiting on the network. Any send or response failure is swallowed
            // and the event is dropped.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(content, 0, content.Length);
                    }
                    // Getting and disposing the response completes the exchange and frees the
                    // connection; the body is never read.
                    using (WebResponse response = request.GetResponse())
                    {
                    }
                }
                catch (Exception)
                {
                    // unable to reach website
                }
            });

            sw.Stop();
        }
    }
}
