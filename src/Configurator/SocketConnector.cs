/*
 * Probes whether a TCP connection to a given IP and port can be opened within two seconds. Every
 * failure is logged and reported as false, and no exception reaches the caller.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace Mivatix.Slingshot.Configurator
{
    class SocketConnector
    {
        private const int SocketTimeout = 2000;
        /// <summary>
        /// Determines if the blue tooth has an accesible socket via network
        /// </summary>
        /// <param name="socket">Socket to connect to</param>
        /// <returns>True if it is possible to connect to port/ip, false if not</returns>
        public bool SocketAvailable(SocketInfo socket)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            try
            {
                using (var tcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    try
                    {
                        // The port string is parsed as base 10 and the IP must be a literal
                        // address. Bad input throws here and is caught below.
                        var portNumber = Convert.ToInt32(socket.Port, 10);
                        var ipAddress = IPAddress.Parse(socket.Ip);
                        var ipEndpoint = new IPEndPoint(ipAddress, portNumber);
                        var result = tcpClient.BeginConnect(ipEndpoint, null, null);
                        // False if the wait passes 2000 ms, or if the attempt finishes without
                        // connecting. The using block disposes the socket either way.
                        if (!result.AsyncWaitHandle.WaitOne(SocketTimeout, true) || !tcpClient.Connected)
                        {
                            return false;
                        }
                        tcpClient.Close();
                        return true;
                    }
                    catch (Exception connectException)
                    {
                        SlingshotManager.LogResponse(method + "Exception noticed while trying to connect to socket - " + connectException.Message);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures while creating the socket itself.
                SlingshotManager.LogResponse(method + "Exception noticed in initializing socket - " + ex.Message + "\n" + ex.StackTrace);
                return false;
            }
        }
    }
}
