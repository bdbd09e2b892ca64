/*
 * Connects to a field hub modem over a TCP endpoint and then drives configuration, diagnostics,
 * reset and disconnect through a single Modem object. Connect builds the list of candidate
 * endpoints for a given IP and starts a file download through DownloadFile. It then picks the
 * first reachable endpoint with SocketFinder, creates or re-points _modem, and checks the link,
 * re-probing and logging in again when that check fails. The APN, baud, mode, NAND, diagnostics,
 * reset and disconnect methods all use _modem directly, so Connect must have produced one first.
 * Progress and status are kept in _progressPercent and msg, and all logging goes to the console.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mivatix.Slingshot.Configurator;

namespace Mivatix.Slingshot
{
    public class SlingshotManager
    {
        private String msg;

        /// <summary>
        /// Reset to 1 when Connect starts a search with no socket remembered, then raised step by
        /// step. On a first call that takes the recovery branch through to the end it goes 1, 2, 4,
        /// 5, 7, 8, 9, 10, 11. It has no upper cap.
        /// </summary>
        public int _progressPercent  = 1;

        private const int MaxListItems = 3000;

        private const int TrimListItems = 300;

        private const int SleepModemThread = 3000;

        private const int SleepSocketFinding = 1000;

        private const int Sleep1Second = 1000;

        private const int WaitOtaspReboot = 180000;

        private const int DotsToShowBehindStatus = 5;

        private const int SignalStrengthSuperLow = -1000;

        private const int SignalStrengthThreshold = -105;

        private const int FormHeightTillStatus = 437;

        private const int FormHeightFull = 704;

        private const string ProblematicRf = "MC5728V p2813300";

        /// <summary>
        /// Replaced on every Connect and handed both to DownloadFile and to any newly created
        /// Modem.
        /// </summary>
        private FieldHubs _fieldHubs;

        /// <summary>
        /// Created once, on the first Connect that finds a socket. Later calls reuse it and only
        /// update SocketIp and SocketPort.
        /// </summary>
        public Modem _modem;

        private List<SocketInfo> _socketList;

        /// <summary>
        /// Restarted at 1 by each list builder, so Ids are unique only within the current list.
        /// </summary>
        private int _socketIdCounter;

        /// <summary>
        /// Null until FindSocket succeeds. Connect keeps it between calls, so a later call skips
        /// the initial search.
        /// </summary>
        private SocketInfo _socket;

        /// <summary>
        /// Set true in Connect's recovery branch as soon as a new socket is found, before login or
        /// the socket connect are checked. It is not touched when the first connection check
        /// passes.
        /// </summary>
        public bool isConnected = false;

        public static string FirmwareDirectory = "Firmware\\";

        public static string ScriptsDirectory = "Scripts\\";

        public static string FieldHubSubdir = "field_hub\\";

        public static string BaseSubdir = "base\\";

        /// <summary>
        /// Connect stops and resets this to 0 once it reaches 3. It is static, so the count is
        /// shared by every manager instance.
        /// </summary>
        public static int WrongPasswordCount = 0;

        public static bool ModemRequiresPassword = true;

        public static int SleepTime = 100;

        public static int SleepRebootTime = 30 * 1000;

        public bool isSierra;

        /// <summary>
        /// Set true at the start of Connect and after setupApn, and false only when setting the
        /// baud rate fails.
        /// </summary>
        private bool IsModemExitClean {
            get;
            set;
        }

        public SlingshotManager() {
        }

        public void Connect(string ip)
        {

            IsModemExitClean = true;
            
            // Setup/Build the default socket list
            SetupDefaultSockets();
            // connectToSocket replaces the list that SetupDefaultSockets just built. FindSocket
            // therefore searches only the given ip, on ports 6070 and then 8088.
            connectToSocket(ip);

            _fieldHubs = new FieldHubs();
            new DownloadFile(_fieldHubs).InitiateDownload(FirmwareDirectory, ScriptsDirectory, FieldHubSubdir, BaseSubdir);
            // Searches only when no socket is remembered from an earlier call.
            if (_socket == null)
            {
                _progressPercent = 1;
                msg = "Detecting field hub";

                _progressPercent++;
                _socket = FindSocket();
            }

            if (_modem == null)
            {
                ModemInfo.ClearInformation();
                // Returns without logging and without changing isConnected when no endpoint
                // answered.
                if (_socket == null)
                {
                    return;
                }
                _modem = new Modem(_fieldHubs, _socket);
            }
            else
            {
                if (_socket == null)
                {
                    return;
                }
                _modem.SocketIp = _socket.Ip;
                // int.Parse is safe here only because every list entry is built with a numeric
                // port string.
                _modem.SocketPort = int.Parse(_socket.Port);
            }

            _progressPercent++;
            _progressPercent++;
            bool flag;
            if (_socket.Port == _modem.MsciPort)
            {
                flag = DownloadFile.CheckForInternetConnection(string.Format("http://{0}:{1}/msci", _socket.Ip, _socket.Port));
            }
            else
            {
                flag = _modem.ConfirmConnection();
            }

            _progressPercent++;
            // Recovery path, taken when the check failed or the modem is not logged in. Cached
            // modem info is cleared and the endpoints are searched again.
            if (!flag || !_modem.LoggedIn)
            {
                LogResponse("Detecting field hub");
                ModemInfo.ClearInformation();
                // Clearing _socket first means a failed search leaves it null, so the next Connect
                // starts with a fresh search.
                _socket = null;
                _socket = FindSocket();
                if (_socket == null)
                {
                    
                    
                    LogResponse("[ModemWorker]: None of the socket could be connected");
                    LogResponse("Detecting field hub. Retrying");
                    
                    isConnected = false;

                    return;
                }
                _modem.SocketIp = _socket.Ip;
                _modem.SocketPort = int.Parse(_socket.Port);

                _progressPercent++;
                _progressPercent++;
                LogResponse("Establishing connection");
                isConnected = true;
                if (!_modem.LoggedIn)
                {
                    LogResponse("[ModemWorker]: Aren't logged in");
                }

                _progressPercent++;
                // Three or more wrong passwords end the attempt, and the counter restarts from 0
                // for the next call.
                if (WrongPasswordCount >= 3)
                {
                    LogResponse("[ModemWorker]: Wrong password hit " + WrongPasswordCount + " times. Closing application");
                    WrongPasswordCount = 0;
                    return;
                }
                _progressPercent++;
                LogResponse("[ModemWorker]: Attempting socket connection");
                
                if (!_modem.ConnectModem())
                {
                    LogResponse("[ModemWorker]: Unable to socket-connect. Re-trying in 3s");
                    // Waits 3000 ms before returning, so a caller that loops on Connect retries at
                    // that pace.
                    Thread.Sleep(SleepModemThread);

                    return;
                }
                
                LogResponse("Established connection to field hub");
                isSierra = _modem.IsSierra;
                _progressPercent++;

                // The watchdog call is made only for non-Sierra modems; its result is only logged.
                if (!_modem.IsSierra)
                {
                    if (_modem.SetWatchdogState(true))
                    {
                        LogResponse("[ModemWorker]: Watchdog disabled successfully");
                    }
                    else
                    {
                        LogResponse("[ModemWorker]: Failed to disable watchdog");
                    }
                }
                _progressPercent++;
            }
        }

        public bool setupApn(string _newApn, string _apnUsername, string _apnPassword)
        {
            
            msg = "Setting APN";
            
            // Sierra modems take the APN through the MSCI-based call and others through SetApn. On
            // success only the status text changes.
            if (_modem.IsSierra)
            {
                bool flag = _modem.SetApnSierraMsci(_newApn, _apnUsername, _apnPassword);
                     
                if (flag)
                {
                    _newApn = "";
                    msg = "Provisioning modem";
                    LogResponse("[ModemWorker]: " + msg);
                }
            }
            else
            {
                msg = "Setting APN to " + _newApn;
                LogResponse("[ModemWorker]: " + msg);
                
                if (_modem.SetApn(_newApn, _apnUsername, _apnPassword))
                {
                    _newApn = "";
                    msg = "Provisioning modem";
                    LogResponse("[ModemWorker]: " + msg);
                }
            }

            LogResponse("APN setting complete");
            
            IsModemExitClean = true;
            
            return true; 

        }

        
        /// <summary>
        /// Returns the modem's result. A failure also marks the exit as not clean.
        /// </summary>
        public bool SettingBaudRate(string _baudRate)
        {
            LogResponse("Setting baud rate");

            if (!_modem.SetBaudRate(_baudRate))
            {
                LogResponse("Baud rate not set");
                LogResponse("[ModemWorker]: Could not set baud rate");
                IsModemExitClean = false;

                return false;
            }
            else
            {
                LogResponse("Baud rate set");
                LogResponse("[ModemWorker]: Baud rate set");

                return true;
            }
        }


        /// <summary>
        /// Applies mode, band and roam, then persists with writeToNand. The NAND result is
        /// discarded; the return value comes from SetModeBandRoam alone.
        /// </summary>
        public bool SelectMode1(string Mode, string Band, string Roam)
        {
            bool _chk = _modem.SetModeBandRoam(Mode, Band, Roam);
            writeToNand();   
            return _chk;
        }

        public bool SelectMode2(string Mode, string Band, string Roam)
        {
            bool _chk = _modem.SetModeBandRoam(Mode, Band, Roam);
            writeToNand();
            return _chk;
        }
        /// <summary>
        /// Disconnects but keeps _modem and _socket, so a later Connect reuses them without a new
        /// search.
        /// </summary>
        public void closeConnection()
        {            
            _modem.DisconnectModem();
            isConnected = false;
        }
        
        public bool writeToNand()
        {
            return _modem.WriteToNand();              
        }


        // setup a new list of socket list       
        private void SetupDefaultSockets()
        {
            // Six fixed endpoints get Ids 1 to 6 in list order, which is the order handed to
            // SocketFinder.
            _socketIdCounter = 1;
            _socketList = new List<SocketInfo>
			{
				new SocketInfo
				{
					Ip = "192.168.111.1",
					Port = "6070",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = "192.168.0.1",
					Port = "6070",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = "10.1.1.1",
					Port = "6070",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = "10.1.1.1",
					Port = "8088",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = "192.168.13.31",
					Port = "8088",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = "192.168.14.31",
					Port = "8088",
					Id = _socketIdCounter++
				}
			};
        }

        /// <summary>
        /// Builds the candidate list rather than opening a connection: two entries for ip, port
        /// 6070 with Id 1 and port 8088 with Id 2.
        /// </summary>
        public void connectToSocket(string ip)
        {
            _socketIdCounter = 1;
            _socketList = new List<SocketInfo>
			{
				new SocketInfo
				{
					Ip = ip,
					Port = "6070",
					Id = _socketIdCounter++
				},
				new SocketInfo
				{
					Ip = ip,
					Port = "8088",
					Id = _socketIdCounter++
				}
			};
        }

        private SocketInfo FindSocket()
        {
            SocketFinder socketFinder = new SocketFinder();
            // Any null result is logged to the error stream, and the caller decides whether to
            // retry.
            SocketInfo socketInfo = socketFinder.FindFirstConnectedSocket(_socketList);
            if (socketInfo == null)
                LogResponse("[FindSocket] Null socket received. Will retry", true);
            else
                LogResponse(string.Concat("[FindSocket] About to use socket ", socketInfo.Ip, ":", socketInfo.Port, " with Id ", socketInfo.Id));
            return socketInfo;
        }

        public void toString()
        {
            // Runs the diagnostics gathering that matches the modem type and returns nothing.
            if (_modem.IsSierra == false)
            {
                _modem.GatherDiagnosticsBt();
            }
            else
            {
                _modem.GatherDiagnosticsSierraMsci();
            }
        }

        public ModemData getModemInfo()
        {
            // Diagnostics are gathered first, so the copy below reads whatever the static
            // ModemInfo holds after that call.
            ModemData modemData = new ModemData();
            if (_modem.IsSierra == false)
            {
                _modem.GatherDiagnosticsBt();
            }
            else
            {
                _modem.GatherDiagnosticsSierraMsci();
            }

            // Copies each ModemInfo field into a separate ModemData object, so callers get a
            // snapshot that later gathering does not change.
            modemData.Activated     = ModemInfo.Activated;
            modemData.Apn           = ModemInfo.Apn;
            modemData.ApnPassword   = ModemInfo.ApnPassword;
            modemData.ApnUsername   = ModemInfo.ApnUsername;
            modemData.Esn           = ModemInfo.Esn;
            modemData.Firmware      = ModemInfo.Firmware;
            modemData.Imei          = ModemInfo.Imei;
            modemData.IsWifi        = ModemInfo.IsWifi;
            modemData.Model         = ModemInfo.Model;
            modemData.Network       = ModemInfo.Network;
            modemData.Phone         = ModemInfo.Phone;
            modemData.Prl           = ModemInfo.Prl;
            modemData.RfModule      = ModemInfo.RfModule;
            modemData.Script        = ModemInfo.Script;
            modemData.Serial        = ModemInfo.Serial;
            modemData.Service       = ModemInfo.Service;
            modemData.Signal        = ModemInfo.Signal;
            modemData.Wan           = ModemInfo.Wan;
            modemData.WifiPassword  = ModemInfo.WifiPassword;
            modemData.WifiSsid      = ModemInfo.WifiSsid;
            modemData.Mode          = ModemInfo.Mode;
            modemData.Band          = ModemInfo.Band;
            modemData.Roam          = ModemInfo.Roam;
            modemData.Baud          = ModemInfo.Baud;

            return modemData;   
        }


        public bool reboot(bool delay)
        {            
            // Returns the result of the modem's reset call.
            return _modem.IssueReset();
            
        }

        public static void LogResponse(string response)
        {
            LogResponse(response, false);
        }

        

        /// <summary>
        /// logError chooses Console.Error; the one-argument overload always writes to Console.Out.
        /// </summary>
        public static void LogResponse(string response, bool logError)
        {
            (logError ? Console.Error : Console.Out).WriteLine(response);
        }

        
    }
}
