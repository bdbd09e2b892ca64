/*
 * Manages one static TCP connection that all callers share. ConnectSocket replaces the socket and
 * connects it to an IPv4 endpoint. SendMessage writes ASCII lines ending in CRLF, and GetMessage
 * reads replies until one of a set of exit patterns appears. DisconnectSocket shuts the socket
 * down and disposes it. Before each send and read, IsSocketConnected checks the link and updates
 * the static IsConnected flag. When a read times out or keeps returning empty data,
 * CheckForNoPassword decides whether the buffered text is a welcome banner or reports
 * "[DISCONNECTED]".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace Mivatix.Slingshot.Configurator
{
    internal class SocketManager
    {
        #region Members

        /// <summary>
        /// Written by IsSocketConnected and ConnectSocket; reflects the most recent check, not a
        /// live state.
        /// </summary>
        public static bool IsConnected { get; set; }
        /// <summary>
        /// When true, GetMessage waits twice as long on each Select.
        /// </summary>
        public static bool DoubleWaitTime { get; set; }

        /// <summary>
        /// Starts as an unconnected socket; ConnectSocket replaces it with a fresh instance.
        /// </summary>
        private static Socket _mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        #endregion

        #region Methods

        /// <summary>
        /// Uses the usual poll test. A connected socket that polls readable but has zero bytes
        /// available means the peer has closed. For example, after a remote close Poll returns true
        /// and Available is 0, so this returns false even though Connected may still be true.
        /// </summary>
        public static bool IsSocketConnected()
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            try
            {
                // A zero timeout makes Poll return at once without blocking.
                var poll = _mySocket.Poll(0, SelectMode.SelectRead);
                var noDataAvailable = (_mySocket.Available == 0);
                var socketPollNoDataAvailable = (poll && noDataAvailable);
                var socketIsConnected = (_mySocket != null && _mySocket.Connected);
                var socketIsReallyConnected = (!socketPollNoDataAvailable && socketIsConnected);
                if (!socketIsReallyConnected)
                {
                    SlingshotManager.LogResponse(mName + "Socket disconnection detected");
                    var e =
                        string.Format(
                            "socket poll is {0}; no data available is {1}; socket poll and no data available is {2}; my socket is not null - {3}; my socket connected is - {4}; not connected",
                            poll, noDataAvailable, socketPollNoDataAvailable, _mySocket != null, socketIsConnected);
                    SlingshotManager.LogResponse(mName + e);
                }
                IsConnected = socketIsReallyConnected;
                return socketIsReallyConnected;
            }
            catch (Exception e)
            {
                // Any exception, for example one raised by a socket already disposed in
                // DisconnectSocket, is treated as a disconnected link.
                SlingshotManager.LogResponse(mName + "ERROR - " + e.Message, true);
                IsConnected = false;
                return false;
            }
        }

        /// <summary>
        /// Returns IsConnected unchanged when either argument is null. Otherwise it builds a new
        /// socket, because a closed socket cannot be reconnected. IPAddress.Parse accepts only a
        /// literal address, not a host name, and a bad port or address ends up in the catch and
        /// returns false.
        /// </summary>
        public static bool ConnectSocket(string ipAddress, string port)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            if (ipAddress != null && port != null)
            {
                try
                {
                    _mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    var p = Convert.ToInt32(port, 10);
                    var ip = IPAddress.Parse(ipAddress);
                    var iep = new IPEndPoint(ip, p);
                    _mySocket.Connect(iep);

                    SlingshotManager.LogResponse(mName + "Connected");
                    // Confirms the link with the poll check rather than relying on Connect alone.
                    IsConnected = IsSocketConnected();
                }
                catch (Exception e)
                {
                    SlingshotManager.LogResponse(mName + e.Message, true);
                    IsConnected = false;
                }
            }
            return IsConnected;
        }

        public static void DisconnectSocket()
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";


            // After this method the field still holds the disposed instance until ConnectSocket
            // replaces it.
            if (_mySocket == null)
                return;

            using (_mySocket)
            {
                try
                {
                    // Shutdown raises SocketException on a socket that never connected; that case
                    // is only logged, so Close still runs.
                    _mySocket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException e)
                {
                    SlingshotManager.LogResponse(mName + e.Message);
                }
                _mySocket.Close();
                SlingshotManager.LogResponse(mName + "Socket closed");
            }
        }

        /// <summary>
        /// The overloads chain down with defaults: not a password, 2 seconds, not the default
        /// password.
        /// </summary>
        public static bool SendMessage(string message)
        {
            return SendMessage(message, false);
        }

        public static bool SendMessage(string message, bool isSendingPassword)
        {
            return SendMessage(message, isSendingPassword, 2);
        }

        public static bool SendMessage(string message, bool isSendingPassword, int waitSeconds)
        {
            return SendMessage(message, isSendingPassword, waitSeconds, false);
        }

        /// <summary>
        /// Logs the message, masking it when it is a password, and refuses to send if the link
        /// check fails. It then sends the trimmed text plus CRLF and returns true when at least one
        /// byte was written.
        /// </summary>
        public static bool SendMessage(string message, bool isSendingPassword, int waitSeconds, bool isDefaultPassword)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            var strMessage = message;
            if (isSendingPassword)
            {
                strMessage = "*************";
                strMessage += (isDefaultPassword) ? " (default) " : " (Slingshot)";
            }

            SlingshotManager.LogResponse(mName + strMessage.Trim());
            var checkRead = new List<Socket>();
            checkRead.Clear();
            checkRead.Add(_mySocket);
            // The link check also refreshes IsConnected before the send.
            if (checkRead.Count != 1 || !IsSocketConnected())
            {
                SlingshotManager.LogResponse(mName + "Disconnection detected", true);
                return false;
            }


            // For example, "  status " becomes "status\r\n", which is 8 bytes; characters outside
            // ASCII are encoded as '?'.
            var byteData = Encoding.ASCII.GetBytes(message.Trim() + "\r\n");
            try
            {
                var numBytesSent = _mySocket.Send(byteData);
                // For passwords the logged byte count is masked as well, so the log does not
                // reveal the password length.
                strMessage = isSendingPassword
                    ? "*************"
                    : numBytesSent.ToString(CultureInfo.InvariantCulture);
                SlingshotManager.LogResponse(string.Format(mName + "{0} bytes sent", strMessage));
                return numBytesSent > 0;
            }
            catch (Exception e)
            {
                SlingshotManager.LogResponse(mName + e.Message);
                return false;
            }
        }

        /// <summary>
        ///     This is to check for a no password. Therefore what is being sent back will not be #...
        ///     but a response that matches 'Welcome to Bluetree Wireless'
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public static string CheckForNoPassword(StringBuilder sb)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(mName +
                                         "Arrived here because a socket timeout was detected or empty string was detected multiple times");
            var receivedMessage = sb.ToString();
            // The comparison is case-insensitive. If the banner is missing, whatever was buffered
            // is discarded and the "[DISCONNECTED]" sentinel is returned instead.
            if (!receivedMessage.ToLower().Contains("welcome to bluetree wireless"))
            {
                SlingshotManager.LogResponse(mName +
                                             "Not a password check. Therefore returning DISCONNECTED message", true);
                return "[DISCONNECTED]";
            }

            SlingshotManager.LogResponse(mName + "Most likely a password check process. Returning " +
                                         receivedMessage);
            return receivedMessage;
        }


        public static string GetMessage()
        {
            // The default wait is 15 seconds per Select call, not for the whole read.
            return GetMessage(15);
        }

        public static string GetMessage(int waitSeconds)
        {
            return GetMessage(waitSeconds, false);
        }

        /// <summary>
        /// Reads chunks until the accumulated text matches an exit pattern and then returns all of
        /// it. It returns "[DISCONNECTED]" on a failed link check or a receive error. After a
        /// timeout or repeated empty reads it defers to CheckForNoPassword.
        /// </summary>
        public static string GetMessage(int waitSeconds, bool isSensitiveCmd)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            // Select takes microseconds: 15 seconds gives 15,000,000, or 30,000,000 when doubled.
            // The int product stays in range only up to 2147 seconds, or 1073 seconds when
            // doubled.
            var waitMicroseconds = waitSeconds*1000*1000*(DoubleWaitTime ? 2 : 1);

            var sb = new StringBuilder();
            var checkRead = new List<Socket>();
            var blankStringCtr = 0;

            if (!IsSocketConnected())
            {
                SlingshotManager.LogResponse(mName + "Disconnection sensed. Sending back [DISCONNECTED]", true);
                return "[DISCONNECTED]";
            }

            SlingshotManager.LogResponse(mName + "...");

            while (true)
            {
                checkRead.Clear();
                checkRead.Add(_mySocket);
                Socket.Select(checkRead, null, null, waitMicroseconds);
                //The number of seconds to wait for a response; 2 would wait 2 seconds.

                if (checkRead.Count == 1)
                {
                    // Each read takes at most 1024 bytes, so longer replies arrive over several
                    // loop passes.
                    var bytes = new byte[1024];
                    int bytesReceived;
                    try
                    {
                        // Receive returns 0 after an orderly close by the peer; that produces an
                        // empty string, which the blank counter below handles.
                        bytesReceived = _mySocket.Receive(bytes);
                    }
                    catch (Exception e)
                    {
                        SlingshotManager.LogResponse(mName + e.Message);
                        return "[DISCONNECTED]";
                    }

                    var charArray = new char[bytesReceived];
                    /* A decoder takes the byte[] and builds up a char[]
                   * based on what you ask for. */
                    var dec = Encoding.UTF8.GetDecoder();
                    // Each chunk is decoded as UTF-8 into a char array sized by the byte count.
                    dec.GetChars(bytes, 0, bytesReceived, charArray, 0);
                    var receivedMessage = new string(charArray);
                    string[] stringSeparators = {"\r\n"};
                    // The split is used only for per-line logging; the buffer below gets the raw
                    // chunk.
                    var results = receivedMessage.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var thisResult in results)
                    {
                        if (isSensitiveCmd)
                            SlingshotManager.LogResponse(mName + "Received [*********]");
                        else
                            SlingshotManager.LogResponse(mName + "Received [" + thisResult.Trim() + "]");
                    }

                    // Non-empty reads never reset the counter, so the 31st empty read in total,
                    // counted across the whole call, ends the read through CheckForNoPassword.
                    if (receivedMessage == "")
                        blankStringCtr++;
                    if (blankStringCtr > 30)
                    {
                        SlingshotManager.LogResponse(mName + "Reading empty string over and over again", true);
                        return CheckForNoPassword(sb);
                    }

                    // Each pattern check below runs against the whole accumulated buffer, not just
                    // the latest chunk.
                    sb.Append(receivedMessage);
                    //We have received a complete transmission when the received message matches one of the exit messages
                    var breakTrap = false;
                    var breakTrapMessage = "";
                    var breakTrapCondition = "";
                    // The value selects the comparison mode. Order matters, because the first
                    // entry that matches decides which key and condition are logged.
                    var trapExitMessage = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("ok", "equals"),
                        new KeyValuePair<string, string>("pass", "equals"),
                        new KeyValuePair<string, string>("error", "equals"),
                        new KeyValuePair<string, string>("authentication failure", "contains"),
                        new KeyValuePair<string, string>("invalid password", "contains"),
                        new KeyValuePair<string, string>("login incorrect", "contains"),
                        new KeyValuePair<string, string>("gx440 login", "contains"),
                        new KeyValuePair<string, string>("es440 login", "contains"),
                        new KeyValuePair<string, string>("password", "startswith"),
                        new KeyValuePair<string, string>("password:", "endswith"),
                        new KeyValuePair<string, string>("password:", "contains"),
                        new KeyValuePair<string, string>("ok", "endswith"),
                        new KeyValuePair<string, string>("login", "startswith"),
                        new KeyValuePair<string, string>("error", "contains"),
                        new KeyValuePair<string, string>("ok\r", "contains")
                    };
                    // Lowercasing makes every pattern case-insensitive.
                    TrapExitMessage(sb.ToString().ToLower(), trapExitMessage, ref breakTrap, ref breakTrapMessage,
                        ref breakTrapCondition);

                    if (!breakTrap)
                    {
                        SlingshotManager.LogResponse(mName + "Didn't match any exit message");
                        continue;
                    }

                    // Even though "authentication failure" is itself a trap entry, a reply
                    // containing it never ends the loop here. It can finish only through a
                    // timeout, the blank limit or a receive error.
                    if (sb.ToString().ToLower().Contains("authentication failure"))
                    {
                        SlingshotManager.LogResponse(mName + "Trapped exit string " + breakTrapMessage +
                                                     " using condition " + breakTrapCondition.ToUpper() +
                                                     " but authentication failure found. Continuing.");
                        continue;
                    }
                    SlingshotManager.LogResponse(mName + "Trapped exit string " + breakTrapMessage +
                                                 " using condition " + breakTrapCondition.ToUpper() +
                                                 ". Breaking out; received all data");
                    break;
                }
                /* Select() returns the list of sockets that have 'signaled'.
                * Signaled can mean that data was sent or the connection closed. */
                SlingshotManager.LogResponse(mName + "Reading complete after timeout. Password related checks in progress",
                    true);
                // Reached when Select returns with no ready socket, which means the wait elapsed
                // with no data.
                return CheckForNoPassword(sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Tests the patterns in order and stops at the first match, storing its key and condition.
        /// If none matches, breakTrap ends false and the two strings are left unchanged. Equals,
        /// startswith and endswith compare the trimmed text, while contains uses it untrimmed. For
        /// example, "at\r\nok\r\n" trims to "at\r\nok", which fails "ok" equals but is caught by
        /// "ok" endswith.
        /// </summary>
        private static void TrapExitMessage(string message,
            IEnumerable<KeyValuePair<string, string>> trapExitMessage,
            ref bool breakTrap,
            ref string breakTrapMessage,
            ref string breakTrapCondition)
        {
            foreach (var oStringCheck in trapExitMessage)
            {
                switch (oStringCheck.Value)
                {
                    case "equals":
                        breakTrap = message.Trim().Equals(oStringCheck.Key);
                        break;
                    case "contains":
                        breakTrap = message.Contains(oStringCheck.Key);
                        break;
                    case "startswith":
                        breakTrap = message.Trim().StartsWith(oStringCheck.Key);
                        break;
                    case "endswith":
                        breakTrap = message.Trim().EndsWith(oStringCheck.Key);
                        break;
                    // An unknown condition name never matches.
                    default:
                        breakTrap = false;
                        break;
                }
                if (!breakTrap) continue;
                breakTrapMessage = oStringCheck.Key;
                breakTrapCondition = oStringCheck.Value;
                return;
            }
        }

        #endregion
    }
}
