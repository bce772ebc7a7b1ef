using System.Threading;
using log4net;
using log4net.Config;
using log4net.Core;

namespace AnalyticsExample
{
    /// <summary>
    /// Configures log4net from App.config and logs two events to the "Analytics" logger, shaped as
    /// the GUI library logs them: a feature-tree node update and a camera selection action.
    /// </summary>
    class Program
    {
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        static void Main()
        {
            XmlConfigurator.Configure();

            analytics.Logger.Log(null, Level.Notice, new
            {
                _category = "FeatureTree",
                _action = "Update Node",
                _label = "Gain=5",
                _dn = "Model-1"
            }, null);
            analytics.Logger.Log(null, Level.Notice, new
            {
                category = "CameraSelectionControl",
                action = "Display All Adapters Toggle",
                label = "True",
                version = "Model-1"
            }, null);

            // The appender posts each hit on a pool thread: give both time to arrive before exit.
            Thread.Sleep(3000);
        }
    }
}
