// Stand-ins for the hubs and the config server that the library talks to (devices and a
// server, not rebuilt). Start one: dotnet run --project stubs -- bt [address] [port] [password]
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Mivatix.Slingshot.Stubs
{
    public static class Stand
    {
        public static void Main(string[] args)
        {
            var mode = args.Length > 0 ? args[0] : "bt";
            Func<int, string, string> arg = (i, fallback) => args.Length > i ? args[i] : fallback;
            if (mode == "bt")
                new BtHub(arg(1, "127.0.0.1"), int.Parse(arg(2, "6070")), arg(3, ""), DataFile("bt-hub.txt")).Start();
            else
            {
                Console.Error.WriteLine("usage: bt [address] [port] [password]");
                return;
            }
            Console.WriteLine(mode + " stand-in started; Ctrl+C stops it");
            Thread.Sleep(Timeout.Infinite);
        }

        public static string DataFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, name);
        }

        // Reads "NAME=value" lines; the value is everything after the first '='.
        public static Dictionary<string, string> ReadValues(string file)
        {
            var values = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(file))
            {
                var equals = line.IndexOf('=');
                if (equals > 0)
                    values[line.Substring(0, equals)] = line.Substring(equals + 1);
            }
            return values;
        }
    }
}
