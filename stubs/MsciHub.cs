// Stand-in for a field hub that speaks MSCI (a device, not rebuilt): an HTTP server for POST /msci
// with Basic authentication, holding the hub's values by id, each under its node name. Written
// from SierraMsciHttp.cs and Modem.PopulateSierraXmlNodes alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Mivatix.Slingshot.Stubs
{
    public class MsciHub
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _password;
        private readonly object _lock = new object();
        // id -> node name (inf, cfg, sts, hdr) and value
        private readonly Dictionary<string, KeyValuePair<string, string>> _values =
            new Dictionary<string, KeyValuePair<string, string>>();

        public MsciHub(string address, int port, string password, string dataFile)
        {
            _listener.Prefixes.Add("http://" + address + ":" + port + "/");
            _password = password;
            foreach (var item in Stand.ReadValues(dataFile))
            {
                var nodeAndId = item.Key.Split(' ');
                _values[nodeAndId[1]] = new KeyValuePair<string, string>(nodeAndId[0], item.Value);
            }
        }

        public void Start()
        {
            Stand.Serve(_listener, Answer);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/msci")
            {
                response.StatusCode = 404;
                return;
            }
            if (context.Request.Headers["Authorization"] !=
                "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:" + _password)))
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"msci\"");
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            var answer = new XElement("readResponse");
            lock (_lock)
            {
                foreach (Match data in Regex.Matches(body, "<data id=\"([^\"]*)\""))
                {
                    KeyValuePair<string, string> value;
                    if (_values.TryGetValue(data.Groups[1].Value, out value))
                        answer.Add(new XElement(value.Key, new XAttribute("id", data.Groups[1].Value), value.Value));
                }
                // SierraMsciHttp writes values as they are, unescaped: a value is the text between
                // a node's tags.
                var write = Regex.Match(body, "<write>(.*)</write>", RegexOptions.Singleline).Groups[1].Value;
                foreach (Match node in Regex.Matches(write, "<(\\w+) id=\"([^\"]*)\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline))
                {
                    _values[node.Groups[2].Value] = new KeyValuePair<string, string>(node.Groups[1].Value, node.Groups[3].Value);
                    answer.Add(new XElement(node.Groups[1].Value, new XAttribute("id", node.Groups[2].Value), node.Groups[3].Value));
                }
            }
            // <reset/> is accepted; the values stay as they are.
            Stand.Reply(response, new XElement("body", answer).ToString(SaveOptions.DisableFormatting));
        }
    }
}
