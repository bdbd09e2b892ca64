// Stand-ins for the hubs and the config server that the library talks to (devices and a
// server, not rebuilt). Start one: dotnet run --project stubs -- bt|msci [address] [port] [password]
// or: dotnet run --project stubs -- config [address] [port] [folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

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
            else if (mode == "msci")
                new MsciHub(arg(1, "127.0.0.2"), int.Parse(arg(2, "8088")), arg(3, ""), DataFile("msci-hub.txt")).Start();
            else if (mode == "config")
                new ConfigServer(arg(1, "127.0.0.1"), int.Parse(arg(2, "17680")), arg(3, DataFile("config-server"))).Start();
            else
            {
                Console.Error.WriteLine("usage: bt|msci [address] [port] [password], or config [address] [port] [folder]");
                return;
            }
            Console.WriteLine(mode + " stand-in started; Ctrl+C stops it");
            Thread.Sleep(Timeout.Infinite);
        }

        public static string DataFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, name);
        }

        // Hands each connection or request that next() brings to serve, on its own task, until
        // the listener is closed.
        public static void Accept<T>(Func<Task<T>> next, Action<T> serve)
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    T item;
                    try { item = await next(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => serve(item));
                }
            });
        }

        public static void Serve(HttpListener listener, Action<HttpListenerContext> answer)
        {
            listener.Start();
            Accept(listener.GetContextAsync, context =>
            {
                // One request a connection: a client never reuses one the stand-in closed.
                context.Response.KeepAlive = false;
                using (context.Response)
                    answer(context);
            });
        }

        public static void Reply(HttpListenerResponse response, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = "text/xml";
            response.OutputStream.Write(bytes, 0, bytes.Length);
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
