using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.Properties;

namespace Mivatix.Slingshot.Tests
{
    internal static class ThisMachine
    {
        // Points the library's settings at the stand-ins on this machine before any test runs.
        // SocketFinder's probes block pool threads while their connects complete on the pool, and
        // the test runner and the stand-ins hold pool threads too: on a two-core machine the pool
        // starts with two, and a probe could time out waiting for one.
        [ModuleInitializer]
        internal static void PointSettingsHere()
        {
            ThreadPool.SetMinThreads(16, 16);
            Settings.Default["DefaultSockets"] = new StringCollection { "127.0.0.1:6070", "127.0.0.1:8088" };
            Settings.Default["UpdateListLocation"] = "http://127.0.0.1:17680/ice_web/cfg_device.php?mstime=1392740521173&request=cfg_fh";
        }

        // A password that Modem.cs sends, as written there, for a stand-in to take.
        internal static string ModemPassword(string constant)
        {
            return (string)typeof(Modem).GetField(constant, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        // What the library logs, and what the modem shows in its UI log, while act runs.
        internal static string Log(Action act, Modem modem = null)
        {
            var log = new StringWriter();
            EventHandler show = (sender, e) => log.WriteLine(((LogEventArgs)e).Data);
            var (oldOut, oldError) = (Console.Out, Console.Error);
            Console.SetOut(log);
            Console.SetError(log);
            if (modem != null)
                modem.SignalUiLog += show;
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
                if (modem != null)
                    modem.SignalUiLog -= show;
            }
            return log.ToString();
        }
    }
}
