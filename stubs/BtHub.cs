// Stand-in for a BT field hub (a device, not rebuilt): a TCP server speaking the AT commands
// that Modem.cs and SocketManager.cs send, with the hub's values kept in memory. Written from
// what those files send and parse, nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Mivatix.Slingshot.Stubs
{
    /// <summary>
    /// Answers AT command lines over TCP from values loaded from the data file, with each client
    /// served on its own task: a greeting, a password prompt unless the password is empty, and a
    /// dropped connection on a wrong password. Answer applies a line's commands to a copy of the
    /// shared values under the lock and keeps that copy only when every command is accepted, so an
    /// unknown command replies ERROR and discards that line's earlier writes. &amp;F reloads the
    /// data file, and +BRESET=0 closes the connection after the reply.
    /// </summary>
    public class BtHub
    {
        // The lines of the diagnostics query, in the order the hub reports them.
        private static readonly string[] DiagKeys =
            { "MODEL", "FW", "SIM", "RSSI", "NETWORK", "Service", "WAN IP", "PHONE", "S/N", "ESN", "IMEI", "PRL", "APN", "RF" };

        // Settings that "+NAME=value" stores and "+NAME?" reports.
        private static readonly string[] Settings = { "+BCPNAC", "+IPR", "+BINITS", "+BWIFIAPM", "+BWIFIMD", "+BFTPE" };

        private readonly TcpListener _listener;
        private readonly string _password;
        private readonly string _dataFile;
        private readonly object _lock = new object();
        private Dictionary<string, string> _values;

        public BtHub(string address, int port, string password, string dataFile)
        {
            _listener = new TcpListener(IPAddress.Parse(address), port);
            _password = password;
            _dataFile = dataFile;
            _values = Stand.ReadValues(dataFile);
        }

        public void Start()
        {
            _listener.Start();
            Stand.Accept(_listener.AcceptTcpClientAsync, Serve);
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    Action<string> send = text =>
                    {
                        var bytes = Encoding.ASCII.GetBytes(text);
                        stream.Write(bytes, 0, bytes.Length);
                    };
                    var loggedIn = string.IsNullOrEmpty(_password);
                    send("\r\nWelcome to BlueTree Wireless\r\n" + (loggedIn ? "OK\r\n" : "Password:"));
                    string line;
                    while ((line = reader.ReadLine()?.Trim()) != null)
                    {
                        if (!loggedIn)
                        {
                            if (line != _password)
                            {
                                send("\r\nInvalid password\r\n");
                                return;
                            }
                            loggedIn = true;
                            send("\r\nOK\r\n");
                            continue;
                        }
                        if (line == "")
                            continue;
                        bool reset;
                        send(Answer(line, out reset));
                        if (reset)
                            return;
                    }
                }
                catch (IOException)
                {
                    // The configurator's socket probe connects and closes at once.
                }
            }
        }

        private string Answer(string line, out bool reset)
        {
            reset = false;
            if (!line.StartsWith("AT", StringComparison.OrdinalIgnoreCase))
                return "\r\nERROR\r\n";
            var reply = new StringBuilder();
            lock (_lock)
            {
                var values = new Dictionary<string, string>(_values);
                foreach (var command in SplitCommands(line.Substring(2)))
                {
                    var upper = command.ToUpperInvariant();
                    var name = upper.Split('=', '?')[0];
                    var value = command.Contains('=') ? command.Substring(command.IndexOf('=') + 1) : null;
                    if (upper == "+BMDIAG?")
                        reply.Append(string.Concat(DiagKeys.Select(key => key + ": " + values[key] + "\r\n")));
                    else if (name == "I1")
                        reply.Append(values["MODEL"] + "\r\n");
                    else if (upper.EndsWith("?") && (Settings.Contains(name) || name == "+BCFGV" || name == "+BRPSWD"))
                        reply.Append(name + ": " + (name == "+BCPNAC" ? values[name].Replace('\'', '"') : values[name]) + "\r\n");
                    else if (value != null && Settings.Contains(name))
                        values[name] = value;
                    else if (value != null && name == "+BCPAPN")
                        values["APN"] = value.Trim('\'');
                    else if (upper == "&F")
                        values = Stand.ReadValues(_dataFile);
                    else if (upper == "+BFWUPS=3" && values["+BFTPE"] == "1" || upper == "&W" || upper == "+BWDTEN=1")
                        continue;
                    else if (upper == "+BRESET=0")
                        reset = true;
                    else
                        return "\r\nERROR\r\n";
                }
                _values = values;
            }
            return "\r\n" + reply + "OK\r\n";
        }

        // Splits "+A?;+B='x;y';&F&W" into "+A?", "+B='x;y'", "&F" and "&W": ';' outside quotes
        // ends an extended command, and each '&' outside quotes starts a basic one.
        private static IEnumerable<string> SplitCommands(string commands)
        {
            var current = new StringBuilder();
            var quote = '\0';
            foreach (var c in commands)
            {
                if (quote == '\0' && (c == ';' || c == '&') && current.Length > 0)
                {
                    yield return current.ToString();
                    current.Clear();
                }
                if (quote == '\0' && (c == '\'' || c == '"'))
                    quote = c;
                else if (c == quote)
                    quote = '\0';
                if (quote != '\0' || c != ';')
                    current.Append(c);
            }
            if (current.Length > 0)
                yield return current.ToString();
        }
    }
}
