// Stand-in for the config server (a server, not rebuilt): a plain file server for a folder, by
// default stubs/config-server, holding the update list at the path DownloadFile asks for and the
// firmware and script files that the list names.
using System.IO;
using System.Net;

namespace Mivatix.Slingshot.Stubs
{
    public class ConfigServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public ConfigServer(string address, int port, string folder)
        {
            _listener.Prefixes.Add("http://" + address + ":" + port + "/");
            _folder = folder;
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
            var file = Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (!File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = File.ReadAllBytes(file);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
