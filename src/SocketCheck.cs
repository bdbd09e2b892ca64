using System;
using System
.Net

    ;
using System; using System.Net; using System.Net.Sockets; using System.Threading; namespace Mivatix.Slingshot.Configurator { internal 
    class 
    TimeOutSocket 

    
{

//Method will attempt to connect a socket to a end point and timeout if connection not established within specified time interval
private 
    static readonly ManualResetEvent TimeoutObject = new 


                      ManualResetEvent(false); private static bool _isConnectionSuccessful; public static 


    bool Connect 
        (IPEndPoint remoteEndPoint, int 

         timeoutMSec) { TimeoutObject.




                        Reset(); var ipAddress = Convert.ToString


                                                 (remoteEndPoint.Address); var port = remoteEndPoint.Port; var tcpClient = new TcpClient(); tcpClient.BeginConnect(ipAddress, port, CallBackMethod, tcpClient); if (TimeoutObject.WaitOne(timeoutMSec, false)) { if (_isConnectionSuccessful) { tcpClient.Close(); return true; } tcpClient.Close(); return false; } tcpClient.Close(); return false; } private static void CallBackMethod(IAsyncResult asyncresult) { try { _isConnectionSuccessful = false; var tcpclient = asyncresult.AsyncState as TcpClient; if (tcpclient != null && tcpclient.Client != null) { tcpclient.EndConnect(asyncresult); _isConnectionSuccessful = true; } } catch (Exception) { _isConnectionSuccessful = false; } finally { TimeoutObject.Set(); } } } }
