// Stand-in for a field hub that speaks MSCI (a device, not rebuilt): an HTTP server for POST /msci
// with Basic authentication, holding the hub's values by id, each under its node name; a write
// to an id it doesn't hold is refused. Written from SierraMsciHttp.cs and
// Modem.PopulateSierraXmlNodes alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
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
            XElement body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                try
                {
                    body = XElement.Parse(reader.ReadToEnd());
                }
                catch (XmlException)
                {
                    response.StatusCode = 400;
                    return;
                }
            }
            var answer = new XElement("readResponse");
            lock (_lock)
            {
                foreach (var data in body.Descendants("data"))
                {
                    var id = (string)data.Attribute("id") ?? "";
                    KeyValuePair<string, string> value;
                    if (_values.TryGetValue(id, out value))
                        answer.Add(new XElement(value.Key, new XAttribute("id", id), value.Value));
                }
                // A write to a setting that this hub doesn't hold is refused with an error node.
                foreach (var node in body.Elements("write").Elements())
                {
                    var id = (string)node.Attribute("id") ?? "";
                    if (!_values.ContainsKey(id))
                    {
                        answer.Add(new XElement("error", new XAttribute("id", id)));
                        continue;
                    }
                    _values[id] = new KeyValuePair<string, string>(node.Name.LocalName, node.Value);
                    answer.Add(new XElement(node.Name.LocalName, new XAttribute("id", id), node.Value));
                }
            }
            // <reset/> is accepted; the values stay as they are.
            Stand.Reply(response, new XElement("body", answer).ToString(SaveOptions.DisableFormatting));
        }
    }
}
