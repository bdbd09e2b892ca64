/*
 * Adds a per-request timeout in milliseconds to WebClient, defaulting to 10000.
 */
using System;
using System.Net;

namespace Mivatix.Slingshot.Configurator
{
    class WebClientWithTimeout : WebClient
    {
#region Properties

        public int Timeout { get; set; }

#endregion

        public WebClientWithTimeout() : this(10000)
        {
        }

        public WebClientWithTimeout(int timeout)
        {
            Timeout = timeout;
        }

        /// <summary>
        /// Timeout is read each time a request is built, so a changed value affects later requests.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request != null) {
                request.Timeout = Timeout;
            }
            return request;
        }
    }
}
