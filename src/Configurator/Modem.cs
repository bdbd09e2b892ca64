using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Net.Sockets;

namespace Mivatix.Slingshot.Configurator
{
    #region

    public class Modem
    {
        #region Constants

        /// <summary>
        /// Blue Tree's password
        /// </summary>
        private const string BlueTreePassword = "<BLUETREE_PASSWORD>";
        /// <summary>
        /// Field Hubs' password
        /// </summary>
        private const string SiedrraSlingshotPassword = "<FIELD_HUB_PASSWORD>";
        /// <summary>
        /// Sierra Wireless' password
        /// </summary>
        private const string SierraSlingshotPassword = "<SIERRA_DEVICE_PASSWORD>";
        /// <summary>
        /// Standard password
        /// </summary>
        private const string SierraDefaultPassword = "<SIERRA_DEFAULT_PASSWORD>";
        /// <summary>
        /// Sierra Wireless' username
        /// </summary>
        private const string SierraUsername = "user";
        /// <summary>
        /// Milliseconds to wait between commands primarily used to give 
        /// the field hub time between operations
        /// </summary>
        private const int MillisecondsBetweenCommands = 200;
        /// <summary>
        /// Milliseconds to equal 1 second
        /// </summary>
        private const int Sleep1Second = 1000;
        /// <summary>
        /// Seconds to wait before exiting loop
        /// </summary>
        private const int Wait60Seconds = 60;
        /// <summary>
        /// Sierra Wireless' MSCI port is 8088
        /// </summary>
        private const int SierraMsciPort = 8088;
        /// <summary>
        /// 2.5 minutes is figured to give the hub time to update the firmware and reboot
        /// </summary>
        private const int UpdateRebootWait = 150;
        #endregion

        #region Events

        public event EventHandler SignalUiLog;

        #endregion

        #region Variables

        //Define lists for determining whether this is valid model
        protected List<string> WifiModels;
        protected List<string> NonWifiModels;
        protected List<string> BaseStationModels;
        //stores entire field hub JOSN data
        private readonly FieldHubs _fieldHubs;
        //store a MSCI client
        private SierraMsciHttp _msci;

        /// <summary>
        /// Store the xml object paths needed for msci xml searches
        /// key: text description of xml path
        /// value: xml path (used to search in xml doc)
        ///         value[0] the xml node value we are seeking (eg Model)
        ///         value[1] the node expected to contain this info
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, string>> SierraXmlNodes;

        #endregion

        #region Properties

        public bool IsSierra { get; set; }
        /// <summary>
        /// Modem IP 
        /// </summary>
        public string SocketIp { get; set; }
        /// <summary>
        /// Modem port 
        /// </summary>
        public int SocketPort { get; set; }

        public void ClearCredentials()
        {
            
        }

        /// <summary>
        /// Sierra's MSCI port
        /// </summary>
        public string MsciPort
        {
            get { return SierraMsciPort.ToString(CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Is this modem's producer logged in
        /// </summary>
        public bool LoggedIn { get; set; }
        /// <summary>
        /// URL of Sierra's MSCI port
        /// </summary>
        private readonly string _msciUrl = "http://{0}:" + SierraMsciPort + "/msci";
        #endregion 

        #region Constructor
        /// <summary>
        /// Modem class object constructor
        /// </summary>
        /// <param name="fieldHubs">Object containing JSON list of field hubs</param>
        /// <param name="socket">object with ip address and port</param>
        public Modem(FieldHubs fieldHubs, SocketInfo socket)
        {
            SocketIp = socket.Ip;
            // Throws if the port is not an integer. A port of 8088 later selects the Sierra MSCI
            // path in ConnectModem.
            SocketPort = int.Parse(socket.Port);
            //declare lists with wifi, non wifi and base station models

            var wifiModelsStart = new[] { "BT-5630V2", "BT-5830V2",  "GX440" };
            var nonWifiModelsStart = new[] { "BT-5600V2", "BT-5800V2", "BT-6600", "BT-6601", "BT-6800", "ES440" };
            // Base station models are also listed as non-Wi-Fi models, so IsValidModem accepts
            // them from either list.
            var baseStationModelsStart = new[] { "BT-6600", "BT-6601", "BT-6800", "ES440" };

            WifiModels = new List<string>(wifiModelsStart);
            NonWifiModels = new List<string>(nonWifiModelsStart);
            BaseStationModels = new List<string>(baseStationModelsStart);
            _fieldHubs = fieldHubs;

            IsSierra = false;

            // Must run after the three lists are created, because it appends models from the
            // server list to them.
            UpdateModels();
        }

        private void OnSignalUiLog(EventArgs e)
        {
            EventHandler handler = SignalUiLog;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Update Model List with any new/latest Model/Firmware
        /// </summary>
        private void UpdateModels()
        {
            // A non-empty server error leaves the built-in model lists unchanged.
            if (_fieldHubs.ErrorMessage != "") return; // Do not update if response from server is erroneous
            //Update models
            //new field hub added to list
            foreach (var fieldHubInfo in _fieldHubs.FHs.Where(fieldHubInfo => !WifiModels.Contains(fieldHubInfo.Model) && !NonWifiModels.Contains(fieldHubInfo.Model)))
            {
                if (fieldHubInfo.Wifi)
                {
                    WifiModels.Add(fieldHubInfo.Model.ToUpper());
                }
                else
                {
                    NonWifiModels.Add(fieldHubInfo.Model.ToUpper());
                }
            }
            //Update base station firmware
            //new base added to list
            foreach (var fieldHubInfo in _fieldHubs.Bases.Where(fieldHubInfo => !BaseStationModels.Contains(fieldHubInfo.Model)))
            {
                BaseStationModels.Add(fieldHubInfo.Model.ToUpper());
            }
        }

        public string GetAppFirmwareVersion()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var firmwareToUse = "";
            var message = "Looking for firmware for model " + ModemInfo.Model;
            SlingshotManager.LogResponse(method + message);

            OnSignalUiLog(new LogEventArgs {Data = message});
            //Check field hubs
            if (_fieldHubs.FHs != null)
            {
                foreach (var fieldHub in _fieldHubs.FHs.Where(fieldHub => fieldHub.Model.ToUpper() == ModemInfo.GetCleanModel().ToUpper()))
                {
                    // For Sierra the firmware is a version string taken straight from the list,
                    // and no file check applies. For BT it is a local file path, and the next
                    // match is tried if the file is missing.
                    firmwareToUse = IsSierra ? fieldHub.FirmwareVersion : SlingshotManager.FirmwareDirectory + SlingshotManager.FieldHubSubdir + Path.GetFileName(fieldHub.FirmwareUrl);
                    if (!IsSierra && !File.Exists(firmwareToUse))
                    {
                        firmwareToUse = "";
                    }
                    else
                    {
                        SlingshotManager.LogResponse(method + "Using: " + firmwareToUse);
                        OnSignalUiLog(new LogEventArgs {Data = "Using: " + firmwareToUse});
                        return firmwareToUse;
                    }
                }
            }
            //Check base stations
            if (_fieldHubs.Bases != null)
            {
                foreach (var fieldHub in _fieldHubs.Bases.Where(fieldHub => fieldHub.Model.ToUpper() == ModemInfo.GetCleanModel().ToUpper()))
                {
                    // Base stations are always looked up as local files, even when IsSierra is
                    // true.
                    firmwareToUse = SlingshotManager.FirmwareDirectory + SlingshotManager.BaseSubdir + Path.GetFileName(fieldHub.FirmwareUrl);
                    if (!File.Exists(firmwareToUse))
                    {
                        firmwareToUse = "";
                    }
                    else
                    {
                        SlingshotManager.LogResponse(method + "Using file " + firmwareToUse);
                        OnSignalUiLog(new LogEventArgs {Data = "Using file " + firmwareToUse});
                        return firmwareToUse;
                    }
                }
            }

            SlingshotManager.LogResponse(method + "Enumerated JSON-based object. No firmware appropriate");

            SlingshotManager.LogResponse(method + "Finally, firmware to use is " + firmwareToUse);
            var useString = string.IsNullOrEmpty(firmwareToUse) ? "" : firmwareToUse;

            OnSignalUiLog(new LogEventArgs {Data = "Using " + useString});
            return useString;
        }

        public string GetAppScriptVersion()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            string scriptToUse = "";
            var message = "Looking for script for model " + ModemInfo.Model;
            SlingshotManager.LogResponse(method + message);

            OnSignalUiLog(new LogEventArgs {Data = message});

            //Check field hubs
            if (_fieldHubs.FHs != null)
            {
                // Scripts match on the raw Model, while firmware matches on GetCleanModel(). A
                // model whose raw and clean forms differ can find firmware but no script.
                foreach (var fieldHub in _fieldHubs.FHs.Where(fieldHub => fieldHub.Model.ToUpper() == ModemInfo.Model.ToUpper()))
                {
                    scriptToUse = SlingshotManager.ScriptsDirectory + SlingshotManager.FieldHubSubdir + Path.GetFileName(fieldHub.ScriptUrl);
                    if (!File.Exists(scriptToUse))
                    {
                        scriptToUse = "";
                    }
                    else
                    {
                        SlingshotManager.LogResponse(method + "Using file " + scriptToUse);
                        OnSignalUiLog(new LogEventArgs {Data = "Using file " + scriptToUse});
                        return scriptToUse;
                    }
                }
            }
            //Check base stations            
            if (_fieldHubs.Bases != null)
            {
                foreach (var fieldHub in _fieldHubs.Bases.Where(fieldHub => fieldHub.Model.ToUpper() == ModemInfo.Model.ToUpper()))
                {
                    scriptToUse = SlingshotManager.ScriptsDirectory + SlingshotManager.BaseSubdir + Path.GetFileName(fieldHub.ScriptUrl);
                    if (!File.Exists(scriptToUse))
                    {
                        scriptToUse = "";
                    }
                    else
                    {
                        SlingshotManager.LogResponse(method + "Using file " + scriptToUse);
                        OnSignalUiLog(new LogEventArgs {Data = "Using file " + scriptToUse});

                        return scriptToUse;
                    }
                }
            }
            //script still not set.  use latest
            if (scriptToUse == "")
            {
                string directoryToUse = IsBaseStationModem() ? SlingshotManager.BaseSubdir : SlingshotManager.FieldHubSubdir;
                SlingshotManager.LogResponse(method + "Enumerated JSON-based object. No script appropriate");
                SlingshotManager.LogResponse(method + "Let's use the latest version");
                // Falls back to the last *.upd file in the directory. Directory.GetFiles gives no
                // sort order, so "last" means latest only if the file system lists files in order.
                var files = GetFiles(SlingshotManager.ScriptsDirectory + directoryToUse);
                scriptToUse = files.LastOrDefault();
            }

            SlingshotManager.LogResponse(method + "Finally, script to use is " + scriptToUse);
            string useString = string.IsNullOrEmpty(scriptToUse) ? "" : scriptToUse;
      
            OnSignalUiLog(new LogEventArgs {Data = "Using file " + useString});
            return useString;
        }

        /// <summary>
        /// Is firmware needed
        /// </summary>
        /// <returns>true if yes, false if not</returns>
        public bool NeedsFirmwareUpdate()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            string message;

            SlingshotManager.LogResponse(method + "Checking firmware versions " + ModemInfo.Firmware +
                                         " on field hub and " + ModemInfo.FirmwareFile + " file");
            try
            {
                // Turns e.g. "4ravn2 build" into "4.2" before parsing. Text that Version cannot
                // parse throws, and the catch then forces a firmware update.
                var hubFirmware =
                    new Version(ModemInfo.Firmware.Split(' ')[0].ToLower().Replace(
                        "ravn", "."));
                // Reduces a file path like Firmware\field_hub\abt_4ravn3_bt6k.upd to "4.3". Any
                // other prefix or suffix leaves text that Version rejects, which forces an update
                // through the catch.
                var fileFirmware =
                    new Version(ModemInfo.FirmwareFile.Replace("abt_", "").Replace(
                        "ravn", ".").Replace("_bt6k.upd", "").Replace("Firmware\\field_hub\\", "").Replace("Firmware\\base\\", ""));

                message = "Version on field hub " + ModemInfo.Firmware + " on file " + hubFirmware;
                SlingshotManager.LogResponse(method + message);
                OnSignalUiLog(new LogEventArgs {Data = message});
                var result = hubFirmware.CompareTo(fileFirmware);
                // Only a strictly older hub version needs an update. Equal or newer versions
                // return false.
                if (result < 0)
                {
                    message = "Firmware update needed";
                    SlingshotManager.LogResponse(method + message);
                    OnSignalUiLog(new LogEventArgs {Data = message});
                    return true;
                }
                message = "Firmware update NOT needed";
                SlingshotManager.LogResponse(method + message);
                OnSignalUiLog(new LogEventArgs {Data = message});
                return false;
            }
            catch (Exception e)
            {
                message = "Sending firmware " + ModemInfo.FirmwareFile;
                SlingshotManager.LogResponse(method + message + "; Error - " + e.Message + "\r\n" + e.StackTrace,
                                             true);
                OnSignalUiLog(new LogEventArgs {Data = message});
                return true;
            }
        }
        
        /// <summary>
        /// Is script needed
        /// </summary>
        /// <returns>true if yes, false if not</returns>
        public bool NeedsScriptUpdate()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            if (!IsSierra)
                SlingshotManager.LogResponse(method + "Checking script versions " + ModemInfo.Script +
                                             " on field hub and " + ModemInfo.ScriptFile + " file");
            else
                SlingshotManager.LogResponse(method + "Checking script versions " + ModemInfo.Script +
                                             " on " + ModemInfo.Model);
            try
            {
                // An empty script (including Sierra's NOTSET, mapped to "") always forces an
                // update.
                if (ModemInfo.Script == "")
                {
                    SlingshotManager.LogResponse(method + "Field hub's script is empty. Update script");
                    return true;
                }

                // BOOTSTRAP is the script name written by BootstrapDevice and BootstrapDeviceMsci.
                // A hub reporting it is mid-bootstrap and must not be sent a script.
                if (ModemInfo.Script.ToUpper() == "BOOTSTRAP")
                {
                    SlingshotManager.LogResponse(method + "Sierra is bootstrapping new script.");
                    return false;
                }

                //parse Field Hubs
                if (_fieldHubs.FHs != null)
                {
                    foreach (var fieldHub in _fieldHubs.FHs.Where(fieldHub => fieldHub.Model.ToUpper() == ModemInfo.GetCleanModel().ToUpper()))
                    {
                        // Compares only the first space-separated token of each version, so "1.2
                        // beta" matches "1.2 final".
                        if (ModemInfo.Script.ToUpper().Split(' ')[0] == fieldHub.ScriptVersion.ToUpper().Split(' ')[0])
                        {
                            SlingshotManager.LogResponse(method + "Update NOT needed");
                            OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                            return false;
                        }
                        // Unlike the check above, compatible versions must match the whole script
                        // string, ignoring case only.
                        if (fieldHub.ValidScriptVersions.Any(compatibleVersions => ModemInfo.Script.ToUpper() == compatibleVersions.ToUpper()))
                        {
                            SlingshotManager.LogResponse(method + "Update NOT needed. Already has compatible version(" + ModemInfo.Script.ToUpper() + ")");
                            OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                            return false;
                        }
                    }
                    //parse base stations
                    foreach (
                        var fieldHub in
                            _fieldHubs.Bases.Where(
                                fieldHub => fieldHub.Model.ToUpper() == ModemInfo.GetCleanModel().ToUpper()))
                    {
                        if (ModemInfo.Script.ToUpper().Split(' ')[0] == fieldHub.ScriptVersion.ToUpper().Split(' ')[0])
                        {
                            SlingshotManager.LogResponse(method + "Update NOT needed");
                            OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                            return false;
                        }
                        if (fieldHub.ValidScriptVersions.Any(compatibleVersions => ModemInfo.Script.ToUpper() == compatibleVersions.ToUpper()))
                        {
                            SlingshotManager.LogResponse(method + "Update NOT needed. Already has compatible version");
                            OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                            return false;
                        }
                    }
                }
                else //use local version of slingshotapp's script
                {
                    // With no server list, a Sierra hub has no local script to compare against, so
                    // no update is reported.
                    if (IsSierra)
                    {
                        SlingshotManager.LogResponse(method + "Update NOT needed. Cannot compare to local app script version.");
                        OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                        return false;
                    }
                    if (ModemInfo.Script.ToUpper().Split(' ')[0] == ModemInfo.GetCleanAppScript().ToUpper().Split(' ')[0])
                    {
                        SlingshotManager.LogResponse(method + "Update NOT needed. Already has compatible version");
                        OnSignalUiLog(new LogEventArgs { Data = "Script update NOT required." });
                        return false;
                    }
                }

                SlingshotManager.LogResponse(method + "Update needed.");
                OnSignalUiLog(new LogEventArgs {Data = "Script update required."});
                return true;
            }
            catch (Exception e)
            {
                SlingshotManager.LogResponse(method + "Error - " + e.Message + "\r\n" + e.StackTrace + ". Forcing script " +
                                             ModemInfo.ScriptFile, true);
                OnSignalUiLog(new LogEventArgs {Data = "Sending Script " + ModemInfo.ScriptFile});
                return true;
            }
        }

        /// <summary>
        /// Is this a valid modem/field hub that we can control
        /// </summary>
        /// <returns>true if yes, false if not</returns>
        public bool IsValidModem()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var model = ModemInfo.GetCleanModel().ToUpper();
            var found = WifiModels.Contains(model) || NonWifiModels.Contains(model) ||
                                  BaseStationModels.Contains(model);
            
            var result = string.Format("Model {0} is {1}in the list of valid field hubs", model,
                                       found ? "" : "not ");
            SlingshotManager.LogResponse(method + result);
            OnSignalUiLog(new LogEventArgs {Data = result});
            return found;
        }

        /// <summary>
        /// Is this model wifi capable
        /// </summary>
        /// <returns>true if yes, false if not</returns>
        public bool IsWifiModem()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var model = ModemInfo.GetCleanModel().ToUpper();
            var found = WifiModels.Contains(model);
            var result = string.Format("Model {0} is {1} Wifi capable", model, found ? "" : "not");
            SlingshotManager.LogResponse(method + result);
            OnSignalUiLog(new LogEventArgs {Data = result});
            return found;
        }

        /// <summary>
        /// Is this model a base station modem
        /// </summary>
        /// <returns>true if yes, false if not</returns>
        public bool IsBaseStationModem()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var model = ModemInfo.GetCleanModel().ToUpper();
            var found = BaseStationModels.Contains(model);
            var result = string.Format("Model {0} is {1} base station field hub", model, found ? "" : "not ");
            SlingshotManager.LogResponse(method + result);
            return found;
        }

        /// <summary>
        /// Connect to modem or field hub
        /// </summary>
        /// <returns>true of connected, false if not</returns>
        public bool ConnectModem()
        {
            Thread.Sleep(MillisecondsBetweenCommands); //give field hub time between commands
            // The protocol is chosen only by port: 8088 means Sierra over HTTP MSCI, and any other
            // port means BT over a raw socket.
            return SocketPort == SierraMsciPort ? ConnectSierra() : ConnectBt();
        }

        /// <summary>
        /// Everything needed to connect to a Sierra Wireless field hub
        /// </summary>
        private bool ConnectSierra()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            SlingshotManager.LogResponse(method + "SIERRA WIRELESS FIELD HUB HAS BEEN DETECTED");

            IsSierra = true;
            LoggedIn = true;

            // SierraXmlNodes is static and filled only here. Every Sierra read and write indexes
            // into it, so ConnectSierra must run before any of them, or they throw.
            PopulateSierraXmlNodes();

            // No network contact happens here. Sierra reachability is first tested when
            // GatherDiagnosticsSierraMsci loads the MSCI document.
            return true;   //This function will always return true
        }

        /// <summary>
        /// Everything needed to connect to a BT field hub
        /// </summary>
        /// <returns></returns>
        private bool ConnectBt()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var result = false;
            var needPassword = false;
            SlingshotManager.LogResponse(method + "BT FIELD HUB HAS BEEN DETECTED");
            IsSierra = false;
            LoggedIn = false;
            //connect to the socket at the specified ip and port
            if (SocketManager.ConnectSocket(SocketIp, SocketPort.ToString(CultureInfo.InvariantCulture)))
            {
                //get response
                var message = SocketManager.GetMessage();

                if (message.ToLower().Contains("password"))
                {
                    needPassword = true;
                }
                //is this a BlueTree modem?
                if (!message.Contains("BlueTree"))
                {
                    SlingshotManager.LogResponse(method + "This is not a BlueTree field hub", true);
                    return result;
                }
                if (needPassword)
                {
                    //the first command must include the password
                    //we'll always use this password to connect.  
                    //If it's wrong...don't connect.
                    result = SendPassword(BlueTreePassword);
                    //How did we do with sending the password
                    if (result)
                    {
                        SlingshotManager.WrongPasswordCount = 0;  //reset this for next time
                        LoggedIn = true;
                        message = "Password needed. Provided. Connected";
                        SlingshotManager.LogResponse(method + message);
                        OnSignalUiLog(new LogEventArgs {Data = message});
                    }
                    else
                    {
                        message = "Password needed. Provided. NOT connected";
                        SlingshotManager.LogResponse(method + message, true);
                        OnSignalUiLog(new LogEventArgs {Data = message});
                    }
                }
                else
                {
                    SlingshotManager.WrongPasswordCount = 0;  //reset this for next time
                    LoggedIn = true;
                    result = true;
                    message = "Password NOT needed. Connected";
                    SlingshotManager.LogResponse(method + message, true);
                    OnSignalUiLog(new LogEventArgs {Data = message});
                }
            }
            else
            {
                SlingshotManager.LogResponse(method + "SocketManager said it could not connect", true);
                OnSignalUiLog(new LogEventArgs {Data = "Retrying"});
            }
            return result;
        }

    public void InitializeMsciObject()
        {
            // Reuses the existing client so that its state persists across hubs, and only repoints
            // the URL at the current SocketIp.
            if (_msci != null)
            {
                //Object already exist...merely change url in case it is different than last time
                _msci.SetUrl(string.Format(_msciUrl, SocketIp));
            }
            else
                _msci = new SierraMsciHttp(string.Format(_msciUrl, SocketIp),
                          SierraUsername, new[] {SierraSlingshotPassword, SierraDefaultPassword});
        }

        private void PopulateSierraXmlNodes()
        {
            //Define xml nodes 
            SierraXmlNodes = new Dictionary<string, KeyValuePair<string, string>>
                {
                {"Model", new KeyValuePair<string, string>("inf","7")},
                {"Firmware", new KeyValuePair<string, string>("inf","4")},
                {"Script", new KeyValuePair<string, string>("cfg","2731")},
                {"Wan", new KeyValuePair<string, string>("sts","301")},
                {"Signal", new KeyValuePair<string, string>("sts","261")},
                {"Network", new KeyValuePair<string, string>("sts","770")},
                {"Service", new KeyValuePair<string, string>("sts","264")},
                {"Imei", new KeyValuePair<string, string>("hdr","10")},
                {"SimId", new KeyValuePair<string, string>("sts","771")},
                {"Apn", new KeyValuePair<string, string>("cfg","2151")},
                {"ApnInConfig", new KeyValuePair<string, string>("sts","11202")},
                {"ApnUser", new KeyValuePair<string, string>("cfg","1088")},
                {"ApnPass", new KeyValuePair<string, string>("cfg","1087")},
                {"Baud", new KeyValuePair<string, string>("cfg","1159")},
                {"XCardType", new KeyValuePair<string, string>("sts","10408")},
                {"XCardStatus", new KeyValuePair<string, string>("sts","10407")},
                {"Serial", new KeyValuePair<string, string>("hdr","25")},
                {"WifiSSID", new KeyValuePair<string, string>("cfg","4507")},
                {"WifiWPAPassphrase", new KeyValuePair<string, string>("cfg","4606")},
                {"WifiState", new KeyValuePair<string, string>("cfg","10451")},
                {"Phone", new KeyValuePair<string, string>("inf","17")},
                {"RfModule", new KeyValuePair<string, string>("inf","8")},
                {"ManagementEnabled", new KeyValuePair<string, string>("cfg","5022")},
                {"ManagementServer", new KeyValuePair<string, string>("cfg","5027")},
                {"ManagementInterval", new KeyValuePair<string, string>("cfg","5024")},
                {"BootstrapScript", new KeyValuePair<string, string>("cfg","2731")},
                {"SlingshotPassword", new KeyValuePair<string, string>("cfg","5003")},
                {"Band", new KeyValuePair<string, string>("cfg","2057")},
                {"Mode", new KeyValuePair<string, string>("cfg","3103")},
                {"Roam", new KeyValuePair<string, string>("cfg","3104")},
                {"BandValues1", new KeyValuePair<string, string>("cfg","2062")},
                {"BandValues2", new KeyValuePair<string, string>("cfg","2063")},
                {"NetworkSpeed", new KeyValuePair<string, string>("sts","305")},
                {"Watchdog", new KeyValuePair<string, string>("cfg","1109")}
            };
        }

        /// <summary>
        /// Determine if the socket is yet to be determined to be disconnected
        /// Important to call this before sending messages
        /// </summary>
        /// <returns>true if not disconnected</returns>
public bool ConfirmConnection()
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    var socketCheck = SocketManager.IsSocketConnected();
    // A detected disconnect also clears LoggedIn, so callers must reconnect before sending further
    // commands.
    if (!socketCheck)
    {
        SlingshotManager.LogResponse(method + "Socket.Select detected disconnection");
        LoggedIn = false;
    }
    return socketCheck;
}

/// <summary>
/// Send password to BT field hubs to allow field hub to accept commands
/// </summary>
/// <param name="password">password to use to connect</param>
/// <returns>true if accepted, false if refused</returns>
public bool SendPassword(string password)
{
    //Do not send default password (attempt scenario)
    return SendPassword(password, false);
}

/// <summary>
/// Send password to BT field hubs to allow field hub to accept commands
/// </summary>
/// <param name="password">password to use to connect</param>
/// <param name="isDefaultPassword">Used to determine whether password is default password (attempting to connect) or not (blynk, auto modem, etc.)</param>
/// <returns>true if accepted, false if refused</returns>
public bool SendPassword(string password, bool isDefaultPassword)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

    //Send password
    if (!SocketManager.SendMessage(password + "\r\n", true, 2, isDefaultPassword))
    {
        SlingshotManager.LogResponse(method + "Could not send password");
        return false;
    }
    //Wait for OK and Prompt response.  Should be OK received first.
    var message = SocketManager.GetMessage();

    //Check to see if password was accepted
    if (message.Contains("PASS") || message.Contains("OK"))
    {
        return true;
    }
    if (message.ToLower().Contains("wrong") || message.ToLower().Contains("login incorrect") || message.ToLower().Contains("invalid password"))
    {
        SlingshotManager.LogResponse(method + "Wrong password");
        SlingshotManager.WrongPasswordCount++;
        return false;
    }
    SlingshotManager.LogResponse(method + "PASS or WRONG not received. Received this: " + message, true);
    return false;
}

/// <summary>
/// Issue disconnect command to modem
/// </summary>
/// <returns>true if message sent, false if message not sent</returns>
public bool DisconnectModem()
{
    SocketManager.DisconnectSocket();
    LoggedIn = false;
    return true;
}
/// <summary>
/// Needed for FTP to work.  Checks whether FTP is ON or OFF
/// </summary>
/// <param name="isOn">true for on, false for off</param>
/// <returns>true if FTP is in the requested state, false if not</returns>
public bool CheckFtpStatus(bool isOn)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Checking if FTP is " + (isOn ? "ON" : "OFF"));

    var results = CommandAndResponse("AT+BFTPE?");
    // The reply lines must contain exactly "+BFTPE: 1" or "+BFTPE: 0". An empty result from a
    // failed command reads as not in the requested state.
    return results.Contains("+BFTPE: " + (isOn ? "1" : "0"));
}
/// <summary>
/// Needed for FTP to work.  Command for FTP ON or OFF
/// </summary>
/// <param name="state">true for on, false for off</param>
/// <returns>true of successful, false of not</returns>
public bool SwitchFtpOn(bool state)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + " - " + state + "]: ";
    //Message to send
    SlingshotManager.LogResponse(method + "Starting");
    // Skips sending when FTP is already in the requested state, so repeated calls are cheap.
    if (CheckFtpStatus(state))
        return true;
    var cmd = "AT+BFTPE=" + (state ? "1" : "0");
    OnSignalUiLog(new LogEventArgs { Data = "Sending " + cmd });
    //Send command
    var success = SocketManager.SendMessage(cmd + "\r\n");
    if (!success)
    {
        SlingshotManager.LogResponse(method + "Could not set ftp " + (state ? "ON" : "OFF"));
        OnSignalUiLog(new LogEventArgs { Data = "Could not set ftp" + (state ? "ON" : "OFF") });
        return false;
    }
    //Wait for OK response
    //Get modem response
    var response = SocketManager.GetMessage();
    //Shouldn't be a disconnection at this point;
    // possible?  Socket disconnect right before we enumerate

    if (response == "[DISCONNECTED]")
    {
        SlingshotManager.LogResponse(method + "Disconnection noticed when attempting to get response");
        return false;
    }
    //Iterate through response to determine if OK is received
    if (response.Contains("OK")) return true;

    SlingshotManager.LogResponse(method + "OK not received. Received this: " + response);
    return false;

}

/// <summary>
/// Sends reset command - Return true is reset or false if reset not accepted
/// </summary>
/// <returns>true if reset is success, otherwise false</returns>
public bool IssueReset()
{
    //Check if field hub is BlueTree or Sierra
    return IsSierra ? IssueResetSierraMsci() : IssueResetBt();
}

private bool IssueResetSierraMsci()
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    bool attChanged;
    // A null value set with the final flag asks the MSCI client to reboot. Success needs both a
    // changed flag and a non-empty reply.
    var response = _msci.WriteValues(null, out attChanged, true);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(
            method + "Field hub has not been reset. Response received: " + response, true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(
            method + "Field hub has not been reset. Response received: " + response,
            true);
        return false;
    }
    SlingshotManager.LogResponse(
        method + "Field hub reset. Response received: " + response, true);
    return true;
}

private bool IssueResetBt()
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    //Message to send
    SlingshotManager.LogResponse(method + "Issuing reset");
    //reset at+bwdten=1;+breset=0        
    OnSignalUiLog(new LogEventArgs { Data = "Issuing reset at+bwdten=1;+breset=0" });
    //Send command
    var success = SocketManager.SendMessage("at+bwdten=1;+breset=0\r\n");
    if (!success)
    {
        //Message to send
        SlingshotManager.LogResponse(method + "Could not issue reset");
        OnSignalUiLog(new LogEventArgs { Data = "Could not issue reset" });
        return false;
    }
    //Wait for Disconnect Message
    var stopWatch = new Stopwatch();
    stopWatch.Start();
    //Wait for socket to disconnect
    while (true)
    {
        //Important to check connection before sending messages
        if (!SocketManager.IsSocketConnected())
        {
            return true;
        }
        Thread.Sleep(Sleep1Second);
        // Returns true even after 60 s without a disconnect, so a timeout is not reported as a
        // failed reset.
        if (stopWatch.ElapsedMilliseconds > Wait60Seconds * Sleep1Second)
        {
            stopWatch.Stop();
            //Message to send
            SlingshotManager.LogResponse(method + "Waited " + Wait60Seconds + " seconds before exiting loop");
            return true;
        }
        // Drains pending output each second so the socket state check sees the close.
        SocketManager.GetMessage();
    }
}
        /// <summary>
        /// This will set the baud rate that the field hub will communicate with.  
        /// 
        /// NOTE: Position of this function within method carefully crafted.  
        /// Issue RESET command to field hub after command sent to parent function.
        /// 
        /// NOTE: Field hub should be reset or power cycled afterwards for this setting to take affect.
        /// 
        /// Returns true if setting of the field hub is successful, 
        /// otherwise false
        /// </summary>
        /// <param name="baud"></param>
        /// <returns>true is successful, otherwise false</returns>
        public bool SetBaudRate(string baud)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            int tempInt;
            // Rejects anything that is not an integer before it reaches either device. No range
            // check is done.
            if (string.IsNullOrEmpty(baud) || !int.TryParse(baud, out tempInt))
            {
                SlingshotManager.LogResponse(method + "Baud rate of " + baud + " cannot be set because baud does not appear valid");
                return false;
            }
            return IsSierra ? SetBaudRateSierraMsci(baud) : SetBaudRateBt(baud);
        }

private bool SetBaudRateSierraMsci(string baud)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    bool attChanged;
    var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["Baud"], baud + ",8N1"}
                };

    var response = _msci.WriteValues(attVal, out attChanged);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(
            method + "Baud rate of " + baud + " cannot be set. Response received: " + response, true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(
            method + "Baud rate of " + baud + " cannot be set. Empty response received: " + response,
            true);
        return false;
    }
    return true;
}

private bool SetBaudRateBt(string baud)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    //Message to send
    var cmd = "AT+IPR=" + baud;

    SlingshotManager.LogResponse(method + "Setting baud rate");
    OnSignalUiLog(new LogEventArgs { Data = "Setting baud rate " + cmd });

    var response = CommandAndResponse(cmd);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK") || response.Contains("OK\r"))
    {
        if (!WriteToNand())
        {
            SlingshotManager.LogResponse(method + "Could not set baud rate (writing)");
            OnSignalUiLog(new LogEventArgs { Data = "Could not set baud rate (writing)" });
            return false;
        }
        SlingshotManager.LogResponse(method + "Baud rate of " + baud + " has been set");
        OnSignalUiLog(new LogEventArgs { Data = "Baud rate of " + baud + " has been set" });
        return true;
    }
    SlingshotManager.LogResponse(method + "Could not set baud rate");
    OnSignalUiLog(new LogEventArgs { Data = "Could not set baud rate" });
    return false;
}

/// <summary>
/// Sets the wifi's ssid and password
/// </summary>
/// <param name="ssid">String containing ssid name</param>
/// <param name="passphrase">String containing password</param>
/// <returns>true if ssid and password were changed, false if wifi info not set</returns>
public bool SetWifiInfo(string ssid, string passphrase)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Attempting to set ssid " + ssid + " and passphrase ********");
    return IsSierra ? SetWifiInfoSierraMsci(ssid, passphrase) : SetWifiInfoBt(ssid, passphrase);     //Set Wifi info using Bt method
}

private bool SetWifiInfoSierraMsci(string ssid, string password)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    bool attChanged;
    var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["WifiSSID"], ssid},
                    {SierraXmlNodes["WifiWPAPassphrase"], password}
                };

    var response = _msci.WriteValues(attVal, out attChanged);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(
            method + "Wifi ssid and passphrase cannot be set. Response received: " + response, true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(
            method + "Wifi ssid and passphrase cannot be set. Empty response received: " + response,
            true);
        return false;
    }
    return true;
}

private bool SetWifiInfoBt(string ssid, string passphrase)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    //Message to send
    var cmd = string.Format("AT+BWIFIAPM=\"{0}\",3,\"{1}\",0,\"g\",6,5", ssid, passphrase);
    var logCmd = string.Format("AT+BWIFIAPM=\"{0}\",3,\"********\",0,\"g\",6,5", ssid);

    SlingshotManager.LogResponse(method + "Setting wifi info");
    OnSignalUiLog(new LogEventArgs { Data = "Setting wifi info " + logCmd });

    // Wi-Fi commands get a 60 ms sleep argument instead of the default 100.
    var response = CommandAndResponse(cmd, 60, 10, logCmd);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK") || response.Contains("OK\r"))
    {
        if (!WriteToNand())
        {
            SlingshotManager.LogResponse(method + "Could not set wifi info (writing)");
            OnSignalUiLog(new LogEventArgs { Data = "Could not set wifi info (writing)" });
            return false;
        }
        SlingshotManager.LogResponse(method + "Wifi info set");
        OnSignalUiLog(new LogEventArgs { Data = "Wifi info set" });
        return true;
    }
    SlingshotManager.LogResponse(method + "Could not set wifi info");
    OnSignalUiLog(new LogEventArgs { Data = "Could not set wifi info" });
    return false;
}

/// <summary>
/// Sets the APN
/// </summary>
/// <param name="apn">APN in string form to set in modem</param>
/// <returns>true if APN was changed, false if not changed</returns>
public bool SetApn(string apn, string user, string password)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Attempting to set APN " + apn + ", user " + user + " and pass ********");
    return IsSierra ? SetApnSierraMsci(apn, user, password) : SetApnBt(apn, user, password);     //Set Apn info using Bt method
}

/// <summary>
/// SetApn using Sierra's MSCI interface
/// </summary>
/// <param name="apn">Apn that we wish to use</param>
public bool SetApnSierraMsci(string apn, string user, string password)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Attempting to set APN");
    bool attChanged;

    //key = An XML search value used in msci object
    //value = value to set this in modem
    
    var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["Apn"], apn},
                    {SierraXmlNodes["ApnUser"], user},
                    {SierraXmlNodes["ApnPass"], password}
                };

    var response = _msci.WriteValues(attVal, out attChanged);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(method + "APN cannot be set. Response received: " + response, true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(method + "APN cannot be set. Empty response received: " + response, true);
        return false;
    }
    SlingshotManager.LogResponse(method + "APN set");
    return true;
}

/// <summary>
/// Set APN using Bluetree modems
/// </summary>
/// <param name="apn">Apn descriptor provided by client</param>
/// <param name="username">Username provided by client</param>
/// <param name="password">Password provided by client</param>
/// <returns>True if successful, otherwise false</returns>
public bool SetApnBt(string apn, string username, string password)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    // The APN is sent with &W inline, so no separate WriteToNand call follows. Single quotes in
    // any value would break the command.
    var cmd = "AT+BCPAPN='" + apn + "';+BCPNAC=1,*99#,'" + username + "','" + password + "';&W";
    // Same command as above, with the password masked for the log.
    var logCmd = "AT+BCPAPN='" + apn + "';+BCPNAC=1,*99#,'" + username + "','********';&W";
    SlingshotManager.LogResponse(method + "Setting APN with " + logCmd);
    OnSignalUiLog(new LogEventArgs {Data = "Setting APN"});
    //Issue command
    var response = CommandAndResponse(cmd, 100, 10, logCmd);
    //3 parts to AT+BCPNAC command.  Needs these to parse properly.  3rd part is username & is nothing.

    //Iterate through response to determine if OK is received
    if (response.Contains("OK"))
    {
        return true;
    }
    else
    {
        SlingshotManager.LogResponse(method + "OK not received. Received this: " + string.Join(",", response));
        return false;
    }
}

/// <summary>
/// Sets the Wi-Fi state to either enabled or disabled
/// </summary>
/// <param name="state">Enable or Disable required for interaction with the field hub</param>
/// <returns>true if Wi-Fi was changed, false if not</returns>
public bool SetWifiState(string state)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Attempting to " + state + " Wi-Fi");
    return IsSierra ? SetWifiStateSierraMsci(state) : SetWifiStateBt(state);     //Change Wifi state using Bt method
}

private bool SetWifiStateSierraMsci(string state)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    bool attChanged;
    // Only the exact string "Enable" turns Wi-Fi on. Any other value, including "enable", turns it
    // off.
    var value = state == "Enable" ? "1" : "0";
    var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["WifiState"], value}
                };

    var response = _msci.WriteValues(attVal, out attChanged);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(method + "Wi-Fi not " + state + "d. Response received: " + response,
                                     true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(method + "Wi-Fi not " + state + "d. Empty response received: " + response,
                                     true);
        return false;
    }
    SlingshotManager.LogResponse(method + "Wi-Fi " + state + "d. Received: " + response);
    return true;
}

private bool SetWifiStateBt(string state)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    // BT uses mode 2 for enabled and 0 for disabled.
    var cmd = "AT+BWIFIMD=" + (state == "Enable" ? "2" : "0");
    SlingshotManager.LogResponse(method + state + "ing Wi-Fi");
    OnSignalUiLog(new LogEventArgs { Data = state + "ing Wi-Fi " + cmd });
    var response = CommandAndResponse(cmd, 60);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK") || response.Contains("OK\r"))
    {
        if (!WriteToNand())
        {
            SlingshotManager.LogResponse(method + "Could not " + state + " Wi-Fi (writing)");
            OnSignalUiLog(new LogEventArgs { Data = "Could not " + state + " Wi-Fi (writing)" });
            return false;
        }
        SlingshotManager.LogResponse(method + "Wi-Fi " + state + "d");
        OnSignalUiLog(new LogEventArgs {Data = "Wi-Fi " + state + "d"});
        return true;
    }
    SlingshotManager.LogResponse(method + "Could not " + state + " Wi-Fi");
    OnSignalUiLog(new LogEventArgs {Data = "Could not " + state + " Wi-Fi"});
    return false;
}

/// <summary>
/// Set mode, band and roam
/// </summary>
/// <param name="mode">mode 0 - 5 Automatic, CDMA, LTE</param>
/// <param name="band">band 0 - 2 Blue Tree and 5-22 as specified by region</param>
/// <param name="roam">roam 0 - 3 Automatic, Move To Data Only, Prefer Data Only, Only</param>
/// <returns>true if attributes set accordingly or false if not</returns>
public bool SetModeBandRoam(string mode, string band, string roam)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    SlingshotManager.LogResponse(method + "Attempting to set mode " + mode + ", band " + band + " and roam " + roam + "");
    // Sierra ignores mode and writes only band and roam.
    return IsSierra ? SetModeBandRoamSierraMsci(band, roam) : SetModeBandRoamBt(mode, band, roam);   //Set attributes using Bt method
}

private bool SetModeBandRoamSierraMsci(string band, string roam)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    bool attChanged;
    var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["Band"], band},
                    {SierraXmlNodes["Roam"], roam}
                };

    var response = _msci.WriteValues(attVal, out attChanged);

    if (!attChanged)
    {
        SlingshotManager.LogResponse(
            method + "Wifi ssid and passphrase cannot be set. Response received: " + response, true);
        return false;
    }
    if (string.IsNullOrEmpty(response))
    {
        SlingshotManager.LogResponse(
            method + "Wifi ssid and passphrase cannot be set. Empty response received: " + response,
            true);
        return false;
    }
    return true;
}

private bool SetModeBandRoamBt(string mode, string band, string roam)
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    // Band goes into PRLREGION, mode into SELRAT, and roam is the third SYSCONFIG field.
    // GetItemsFromModeBandRegion reads these same positions back.
    var cmd = string.Format("AT+BINITS='!ENTERCND=\"A710\";!CUSTOM=\"PRLREGION\",{0};!SELRAT={1};^SYSCONFIG=16,3,{2},4'", band, mode, roam);
    SlingshotManager.LogResponse(method + "Setting hub attributes");
    OnSignalUiLog(new LogEventArgs { Data = "Setting hub attributes " + cmd });   
    var response = CommandAndResponse(cmd);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK") || response.Contains("OK\r"))
    {
        if (!WriteToNand())
        {
            SlingshotManager.LogResponse(method + "Could not set hub attributes (writing)");
            OnSignalUiLog(new LogEventArgs { Data = "Could not set hub attributes (writing)" });
            return false;
        }
        SlingshotManager.LogResponse(method + "Hub attributes set");
        OnSignalUiLog(new LogEventArgs {Data = "Hub attributes set"});
        return true;
    }
    SlingshotManager.LogResponse(method + "Could not set hub attributes");
    OnSignalUiLog(new LogEventArgs {Data = "Could not set hub attributes"});
    return false;
}

public bool IssueFactoryDefault()
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    //Message to send

    //Different command for sierra radios - AT*RESETCFG
    String cmd = "AT&F&W";
    var result = true;
    if (IsSierra)
    {
        // Sierra resets its configuration with AT*RESETCFG. BT uses AT&F followed by &W.
        cmd = "AT*RESETCFG";
    }
    else
    {
        // SetWatchdogState always returns true here, so this branch never blocks the factory
        // default. Its log messages also say enabled although false is passed.
        result = SetWatchdogState(false);  //Must disable watchdog in order for the field hub to factory default properly.  Don't know why.

        if (result)
            SlingshotManager.LogResponse(method + "Enabled watchdog");
        else
            SlingshotManager.LogResponse(method + "Failed to enable watchdog");
    }

    SlingshotManager.LogResponse(method + "Issuing factory default");
    OnSignalUiLog(new LogEventArgs { Data = "Issuing factory default " + cmd });   
    var response = CommandAndResponse(cmd);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK") || response.Contains("OK\r"))
    {
        return true;
    }
    SlingshotManager.LogResponse(method + "OK not received. Received this: " +
                                string.Join(",", response));
    return false;
}

/// <summary>
/// Sets the values in the field hub permanently
/// </summary>
/// <returns></returns>
public bool WriteToNand()
{
    var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
    //Message to send

    const string cmd = "AT&W";
    SlingshotManager.LogResponse(method + "Writing to nand");
    OnSignalUiLog(new LogEventArgs { Data = "Writing to nand " + cmd });   
    var response = CommandAndResponse(cmd);
    //Iterate through response to determine if OK is received
    if (response.Contains("OK"))
    {
        return true;
    }
    SlingshotManager.LogResponse(method + "OK not received. Received this: " +
                                string.Join(",", response));
    return false;
}

        /// <summary>
        /// Abstract code used by BootstrapDevice
        /// There are cases where we don't wnat to log sensitive information.  
        /// This function can negotiate this with reduce code redundancy
        /// </summary>
        /// <param name="cmd">Command to send</param>
        /// <param name="msg">Message to record to log and UI</param>
        /// <returns></returns>
        private bool BootstrapDeviceHelper(string cmd, string msg)
        {
            return BootstrapDeviceHelper(cmd, msg, "");
        }

        /// <summary>
        /// Abstract code used by BootstrapDevice
        /// There are cases where we don't wnat to log sensitive information.  
        /// This function can negotiate this with reduce code redundancy
        /// </summary>
        /// <param name="cmd">Command to send</param>
        /// <param name="msg">Message to record to log and UI</param>
        /// <param name="sensitiveCmd">Command to send for logging and UI</param>
        /// <returns></returns>
        private bool BootstrapDeviceHelper(string cmd, string msg, string sensitiveCmd)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            switch (sensitiveCmd)
            {
                // An empty sensitiveCmd means the real command may be logged. Otherwise the masked
                // form replaces it in both the log and the UI.
                case "":
                    SlingshotManager.LogResponse(method + msg + " - " + cmd);
                    OnSignalUiLog(new LogEventArgs { Data = msg + " - " + cmd });
                    break;
                default:
                    SlingshotManager.LogResponse(method + msg + " - " + sensitiveCmd);
                    OnSignalUiLog(new LogEventArgs { Data = msg + " - " + sensitiveCmd });
                    break;
            }
            var response = CommandAndResponse(cmd, 100, 10, sensitiveCmd);
            // Only the single-empty-string result from CommandAndResponse counts as failure, so an
            // ERROR reply still returns true.
            if (response.Length == 1 && response[0].Trim() == "")
            {
                var responseMsg = "Cannot " + msg.ToLower();
                SlingshotManager.LogResponse(method + responseMsg + " - " + (sensitiveCmd == "" ? cmd : sensitiveCmd) + " failed", true);
                OnSignalUiLog(new LogEventArgs { Data = responseMsg + " - " + (sensitiveCmd == "" ? cmd : sensitiveCmd) });
                return false;
            }
            return true;  
        }
        
        /// <summary>
        /// Bootstrap the field hub
        /// </summary>
        /// <returns>true if succesful, else false</returns>
        public bool BootstrapDevice()
        {
            //Port number is important to determine which environment we are connecting to
            var port = ModemInfo.Model.Contains("ES") ? "17706" : "17705";

            //Declare commands to use
            var cmds = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("AT*AVMS_ENABLE=1", "Enable management"),
                    new KeyValuePair<string, string>("AT*AVMS_SERVER=http://203.0.113.10:" + port, "Set management server"),
                    new KeyValuePair<string, string>("AT*AVMS_INTERVAL=5", "Set management interval"),
                    new KeyValuePair<string, string>("AT*SNMPNAME=BOOTSTRAP", "Set script as BOOTSTRAP"),
                    new KeyValuePair<string, string>("AT\\ACEPW=" + SierraSlingshotPassword, "Setting Sierra Slingshot Password"),
                    new KeyValuePair<string, string>("AT*ATZ", "Send reboot signal"),
                };
            //Execute commands
            foreach (var cmd in cmds)
            {
                // Only the password command is masked in the log.
                var success = cmd.Key.Contains("ACEPW") ? BootstrapDeviceHelper(cmd.Key, cmd.Value, "AT\\ACEPW=*******") : BootstrapDeviceHelper(cmd.Key, cmd.Value);  

                if (!success)
                    return false;
            }
            return true;
        }

        public bool BootstrapDeviceMsci()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            //Port number is important to determine which environment we are connecting to
            var port = ModemInfo.Model.Contains("ES") ? "17706" : "17705";

            //Wifi Id will now be derived from the client ID / Esn if modem is not APN capable
            var ssid = ModemInfo.ApnAble ? ModemInfo.Imei : ModemInfo.ConvertEsnToInt(ModemInfo.Esn);
            var passphrase = "<WIFI_PASSPHRASE>";

            Console.WriteLine("is gecomment vraag pieter!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            
            bool attChanged;
            var attVal = new Dictionary<KeyValuePair<string, string>, string>
                {
                    {SierraXmlNodes["ManagementEnabled"], "1"},
                    {SierraXmlNodes["ManagementServer"], "http://203.0.113.10:" + port},
                    {SierraXmlNodes["ManagementInterval"], "5"},
                    {SierraXmlNodes["BootstrapScript"], "BOOTSTRAP"},
                    {SierraXmlNodes["SlingshotPassword"], SierraSlingshotPassword},
                    {SierraXmlNodes["WifiSSID"], ssid},
                    {SierraXmlNodes["WifiWPAPassphrase"], passphrase}
                };

            // Written together with the reboot flag, so the hub restarts into bootstrap mode once
            // the values are set.
            var response = _msci.WriteValues(attVal, out attChanged, true);

            if (!attChanged)
            {
                SlingshotManager.LogResponse(
                    method + "Bootstrap not performed. Response received: " + response, true);
                return false;
            }
            if (string.IsNullOrEmpty(response))
            {
                SlingshotManager.LogResponse(
                    method + "Bootstrap not performed. Empty response received: " + response,
                    true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accept firmware file - completion of FTP file 
        /// </summary>
        /// <returns>Result of the command</returns>
        public string[] AcceptFtpFile()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            SlingshotManager.LogResponse(method + "Beginning");

            var emptyResult = new[] { "" };
            var desiredResult = new[] { "\r\n" };

            //Message to send
            const string cmd = "AT+BFWUPS=3";
            SlingshotManager.LogResponse(method + "Issue: " + cmd);
            OnSignalUiLog(new LogEventArgs {Data = "Accept FTP using " + cmd});
            //Send command
            var success = SocketManager.SendMessage(cmd + "\r\n");
            if (!success)
            {
                SlingshotManager.LogResponse(method + "File not accepted by field hub when trying to send command",
                                             true);
                OnSignalUiLog(new LogEventArgs {Data = "File not accepted by field hub"});
                return emptyResult;
            }
            //wait for expected response
            //Would like to display change in time, however this process prevents
            //timing information from being relayed to status bar
            //We can also have something more progressive
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            string[] result = emptyResult;
            while (true)
            {
                var response = SocketManager.GetMessage(); 

                // On disconnect it only pauses a second and keeps polling until the reply or the
                // timeout.
                if (response == "[DISCONNECTED]")
                {
                    //Disconnection noticed...wait to see if reconnect
                    SlingshotManager.LogResponse(method + "Disconnection detected when attempting to get data", true);
                    Thread.Sleep(Sleep1Second);
                }
                if (response.Contains("OK") || response.Contains("ERROR"))
                {
                    SlingshotManager.LogResponse(method + "OK or ERROR received. Breaking out. Received this: " +
                                                 response);
                    // Splits the reply on CRLF into lines. On timeout the single empty string is
                    // returned instead.
                    result = response.Split(desiredResult, StringSplitOptions.RemoveEmptyEntries);
                    break;
                }
                // The limit is 150 s (UpdateRebootWait), although the log message reports
                // Wait60Seconds.
                if (stopWatch.ElapsedMilliseconds > UpdateRebootWait * Sleep1Second)
                {
                    SlingshotManager.LogResponse(method + "Waited for " + Wait60Seconds + " seconds before exiting loop");
                    break;
                }
                SlingshotManager.LogResponse(method + "OK or ERROR not received. Received this: " +
                                             response);
            }
            stopWatch.Stop();
            return result;
        }

        /// <summary>
        /// Gather diagnostics specific to this field hub
        /// </summary>
        public bool GatherDiagnostics()
        {
            // Cleared before each gather. Only the BT Wi-Fi path sets it again, so slower waits
            // apply just to Wi-Fi hubs.
            SocketManager.DoubleWaitTime = false;
            return IsSierra ? GatherDiagnosticsSierraMsci() : GatherDiagnosticsBt();
        }
        
        /// <summary>
        /// Gather diagnostics specific to this field hub
        /// </summary>
        public bool GatherDiagnosticsBt()
        {
            var responseSuccess = false;
            // A single combined query fetches most fields. Each field is then picked from its
            // reply lines by key.
            var diagCmds =
                CommandAndResponse("at+bmdiag?;+bcpnac?;+bcfgv?;+brpswd?;+ipr?;i1");

            //pause for 1 second...hate to do this, but it's important that commands don't flow too quickly
            Thread.Sleep(Sleep1Second);

            ModemInfo.Model = GetItemFromResponse(diagCmds, "MODEL", out responseSuccess);
            // Without a model nothing else can be identified, so the gather stops.
            if (!responseSuccess) return BtInformationReset();

            var binitsCmds =
                CommandAndResponse("at+binits?");
            var bwifiapmCmds =
                CommandAndResponse("at+bwifiapm?");
            var bwifimdCmds =
                CommandAndResponse("at+bwifimd?");

            //Firmware response is key to executing following command.  
            ModemInfo.Firmware = GetItemFromResponse(diagCmds, "FW", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            //Gather information from unlocked command responses
            ModemInfo.SimId = GetItemFromResponse(diagCmds, "SIM", out responseSuccess);
            ModemInfo.Signal = GetItemFromResponse(diagCmds, "RSSI", out responseSuccess); //Signal string is in form of Signal and Bars
            if (!responseSuccess) return BtInformationReset();

            ModemInfo.Activated = GetItemFromResponse(diagCmds, "WAN IP", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            //Gather information from locked command responses
            ModemInfo.Network = GetItemFromResponse(diagCmds, "NETWORK", out responseSuccess);
            ModemInfo.Phone = GetItemFromResponse(diagCmds, "PHONE", out responseSuccess);
            // Wan and Activated read the same "WAN IP" key, so both always get the same value.
            ModemInfo.Wan = GetItemFromResponse(diagCmds, "WAN IP", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            ModemInfo.Serial = GetItemFromResponse(diagCmds, "S/N", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            ModemInfo.Service = GetItemFromResponse(diagCmds, "Service", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            //Gather information from AT+BCFGV
            ModemInfo.Script = GetItemFromResponse(diagCmds, "+BCFGV", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            //Gather information from AT+BRPSWD
            ModemInfo.Baud = GetItemFromResponse(diagCmds, "+IPR", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            var passwordRequirement =
                GetItemFromResponse(diagCmds, "+BRPSWD", out responseSuccess);
            if (!responseSuccess) return BtInformationReset();

            // The hub needs a password unless the +BRPSWD value contains ,"" (an empty quoted
            // password field).
            SlingshotManager.ModemRequiresPassword = !(passwordRequirement.ToUpper().Contains(",\"\""));

            ModemInfo.Esn = GetItemFromResponse(diagCmds, "ESN", out responseSuccess);
            ModemInfo.Prl = GetItemFromResponse(diagCmds, "PRL", out responseSuccess);
            ModemInfo.Apn = GetItemFromResponse(diagCmds, "APN", out responseSuccess);
            ModemInfo.RfModule = GetItemFromResponse(diagCmds, "RF", out responseSuccess);

            var bcpnac =
                GetItemFromResponse(diagCmds, "+BCPNAC", out responseSuccess);
            ModemInfo.ApnUsername = GetItemFromNac(bcpnac, "username");
            ModemInfo.ApnPassword = GetItemFromNac(bcpnac, "password");

            //Gather information from AT+BINITS
            //Gather information from AT+BCPNAC            
            var binits = GetItemFromResponse(binitsCmds, "+BINITS", out responseSuccess);
            ModemInfo.Mode = GetItemsFromModeBandRegion(binits, "mode");
            ModemInfo.Band = GetItemsFromModeBandRegion(binits, "band");
            ModemInfo.Roam = GetItemsFromModeBandRegion(binits, "roam");

            // This reads ApnAble before any field that could set it in this method. Its value
            // comes from elsewhere.
            ModemInfo.Imei = ModemInfo.ApnAble
                                     ? GetItemFromResponse(diagCmds, "IMEI", out responseSuccess)
                                     : ModemInfo.ConvertEsnToInt(GetItemFromResponse(diagCmds, "ESN", out responseSuccess)); //Use Esn if modem is not apn able

            ModemInfo.FirmwareFile = "";
            ModemInfo.ScriptFile = "";

            ModemInfo.IsWifi = IsWifiModem();

            if (ModemInfo.IsWifi)
            {
                //Wifi takes a little longer to respond.  Use bigger pause.
                SocketManager.DoubleWaitTime = true;
                ModemInfo.WifiState = GetItemFromResponse(bwifimdCmds, "+BWIFIMD", out responseSuccess);

                var bwifiapm = GetItemFromResponse(bwifiapmCmds, "+BWIFIAPM", out responseSuccess);
                // The second condition repeats the first for a whitespace reply. An empty Wi-Fi
                // reply gives empty SSID and password.
                if (string.IsNullOrEmpty(bwifiapm) || bwifiapm.Trim().Length == 0)
                {
                    ModemInfo.WifiSsid = "";
                    ModemInfo.WifiPassword = "";
                }
                else
                {
                    ModemInfo.WifiSsid = GetItemFromWifiInfo(bwifiapm, "ssid");
                    ModemInfo.WifiPassword = GetItemFromWifiInfo(bwifiapm, "password");
                  
                    //Sometimes a modem doesn't return quotes around an empty string.  
                    ModemInfo.WifiSsid = ModemInfo.WifiSsid.Replace("\"", "");
                    ModemInfo.WifiPassword = ModemInfo.WifiPassword.Replace("\"", "");
                }
            }
            else
            {
                ModemInfo.WifiSsid = "";
                ModemInfo.WifiPassword = "";
                ModemInfo.WifiState = "";
            }
            return true;
        }

        /// <summary>
        /// Gather diagnostics specific to this field hub
        /// </summary>
        public bool GatherDiagnosticsSierraMsci()
        {
            //Initialize object unless it exists
            InitializeMsciObject();

            // Returns false without touching ModemInfo when the MSCI document cannot be loaded.
            if (!_msci.LoadMsciDocument()) return false;

            var responseSuccess = false;

            //Get model first.  If not successful, we can't get the rest
            ModemInfo.Model = _msci.GetInfoFromMsci(SierraXmlNodes["Model"], out responseSuccess, "Model");
            if (!responseSuccess) return SierraInformationReset();

            //Firmware version 9.10.0
            ModemInfo.Firmware = _msci.GetInfoFromMsci(SierraXmlNodes["Firmware"], out responseSuccess, "Firmware");
            if (!responseSuccess) return SierraInformationReset();


            //Get script name
            ModemInfo.Script = _msci.GetInfoFromMsci(SierraXmlNodes["Script"], out responseSuccess, "Script");
            if (!responseSuccess) return SierraInformationReset();

            // NOTSET is mapped to "" so that NeedsScriptUpdate treats it as an empty script and
            // forces an update.
            if (ModemInfo.Script == "NOTSET")
            {
                ModemInfo.Script = "";
            }

            //Wwan IP
            ModemInfo.Wan = _msci.GetInfoFromMsci(SierraXmlNodes["Wan"], out responseSuccess, "Wan");
            if (!responseSuccess) return SierraInformationReset();

            //Get signal info:  Examples below
            //<sts_11>
            //  <sts_329/>
            //  Service type: 17, bars: 4, RSSI: -92 and Service Domain: 0
            ModemInfo.Signal = _msci.GetInfoFromMsci(SierraXmlNodes["Signal"], out responseSuccess, "Signal");
            if (!responseSuccess) return SierraInformationReset();

            //Get Network info: 831,150,3, (MCC(ToSavak), MNC(MNO), Service Type From Above)
            ModemInfo.Network = _msci.GetInfoFromMsci(SierraXmlNodes["Network"], out responseSuccess, "Network");

            //Get Rf Module
            ModemInfo.RfModule = _msci.GetInfoFromMsci(SierraXmlNodes["RfModule"], out responseSuccess, "RfModule");

            //Get phone - LTE does not have this
            ModemInfo.Phone = _msci.GetInfoFromMsci(SierraXmlNodes["Phone"], out responseSuccess, "Phone");

            //Get Network Speed - LTE does not have this
            ModemInfo.NetworkSpeed = _msci.GetInfoFromMsci(SierraXmlNodes["NetworkSpeed"], out responseSuccess, "NetworkSpeed");

            //Get Service Support - possibly not needed
            ModemInfo.Service = _msci.GetInfoFromMsci(SierraXmlNodes["Service"], out responseSuccess, "Service");

            //Get imei
            ModemInfo.Imei = _msci.GetInfoFromMsci(SierraXmlNodes["Imei"], out responseSuccess, "Imei");
            if (!responseSuccess) return SierraInformationReset();

            //Leave Esn blank
            ModemInfo.Esn = "";

            //Get simId
            ModemInfo.SimId = _msci.GetInfoFromMsci(SierraXmlNodes["SimId"], out responseSuccess, "SimId");

            //Get apn - displayed status field currently in modem...but not configured value
            ModemInfo.Apn = _msci.GetInfoFromMsci(SierraXmlNodes["Apn"], out responseSuccess, "Apn");
            if (!responseSuccess) return SierraInformationReset();

            //Get apn in sts folder -
            ModemInfo.ApnInConfig = _msci.GetInfoFromMsci(SierraXmlNodes["ApnInConfig"], out responseSuccess, "ApnInConfig");
            if (!responseSuccess) return SierraInformationReset();

            //Apn user for Wemo
            ModemInfo.ApnUsername = _msci.GetInfoFromMsci(SierraXmlNodes["ApnUser"], out responseSuccess, "ApnUser");
            if (!responseSuccess) return SierraInformationReset();

            //Serial communications baud.  Needed if you establish connection
            ModemInfo.Baud = _msci.GetInfoFromMsci(SierraXmlNodes["Baud"], out responseSuccess, "Baud");
            if (!responseSuccess) return SierraInformationReset();

            //Band CDMA LTE, etc.
            ModemInfo.Band = _msci.GetInfoFromMsci(SierraXmlNodes["Band"], out responseSuccess, "Band");
            if (!responseSuccess) return SierraInformationReset();

            //Mode is no longer supported by Slingshot golden standard to run this configurator.
            //Sierra no longer supports...and so do we.
            ModemInfo.Mode = _msci.GetInfoFromMsci(SierraXmlNodes["Mode"], out responseSuccess, "Mode");
            if (!responseSuccess) return SierraInformationReset();

            //Roam is no longer supported by Slingshot golden standard to run this configurator.
            //Sierra no longer supports...and so do we.
            ModemInfo.Roam = _msci.GetInfoFromMsci(SierraXmlNodes["Roam"], out responseSuccess, "Roam");
            if (!responseSuccess) return SierraInformationReset();
            
            //Determine if Wifi hardware is enabled
            var xCardType = _msci.GetInfoFromMsci(SierraXmlNodes["XCardType"], out responseSuccess, "XCardType");
            var xCardStatus = _msci.GetInfoFromMsci(SierraXmlNodes["XCardStatus"], out responseSuccess, "XCardStatus");

            //Get Serial number but don't throw this away if something isn't perfect
            ModemInfo.Serial = _msci.GetInfoFromMsci(SierraXmlNodes["Serial"], out responseSuccess, "Serial");
            
            //Gather local info so that Wifi object can be referenced by ID value
            var at2062 = _msci.GetInfoFromMsci(SierraXmlNodes["BandValues1"], out responseSuccess, "BandValues1");
            var at2063 = _msci.GetInfoFromMsci(SierraXmlNodes["BandValues2"], out responseSuccess, "BandValues2");

            // Band tables must be filled from the two raw lists before band values are shown or
            // set.
            AttributeNames.PopulateSierraBands(at2062, at2063);

            // Wi-Fi counts as present only when XCardType is "6" and XCardStatus is "1". The null
            // test in front changes nothing, because two nulls already fail the equality checks.
            ModemInfo.IsWifi = !((xCardType == null) && (xCardStatus == null)) && (xCardType == "6" && xCardStatus == "1");

            if (ModemInfo.IsWifi)
            {
                ModemInfo.WifiSsid = _msci.GetInfoFromMsci(SierraXmlNodes["WifiSSID"], out responseSuccess, "WifiSSID");

                ModemInfo.WifiPassword = _msci.GetInfoFromMsci(SierraXmlNodes["WifiWPAPassphrase"], out responseSuccess, "WifiWPAPassphrase");

                ModemInfo.WifiState = _msci.GetInfoFromMsci(SierraXmlNodes["WifiState"], out responseSuccess, "WifiState");
            }
            else
            {
                ModemInfo.WifiSsid = "";
                ModemInfo.WifiPassword = "";
                ModemInfo.WifiState = "";
            }
            //Get apn password
            ModemInfo.ApnPassword = _msci.GetInfoFromMsci(SierraXmlNodes["ApnPass"], out responseSuccess, "ApnPass");

            // responseSuccess here reflects only the last read (ApnPass). Earlier optional reads
            // such as Network, Phone or Serial may fail without making the method return false.
            return responseSuccess || SierraInformationReset();
        }

        /// <summary>
        /// Sierra modem must indicate that we don't have a valid model so that the diagnostics routine can move on
        /// </summary>
        /// <returns></returns>
        private static bool SierraInformationReset()
        {
            //If the modem does not respond to id command, it is not really Sierra or it is locked, muting all commands
            if (string.IsNullOrEmpty(ModemInfo.Model))
            {
                // Clears ModemInfo only when no model was read. If the model was read before a
                // later step failed, the partial data stays and the method still returns false.
                ModemInfo.ClearInformation();
            }
            return false;
        }
        /// <summary>
        /// Baud rate must be increased to 115200 before the 14 diagnostic commands will fully succeed
        /// </summary>
        /// <returns></returns>
        private static bool BtInformationReset()
        {
            Thread.Sleep(500);
            // Waits half a second before reusing the Sierra reset rule, so a failed BT read clears
            // ModemInfo only when Model is empty.
            return SierraInformationReset();
        }

        public bool SetWatchdogState(bool disabled)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(method + "Will ignore watchdog setting change");
            return true;
        }

        /// <summary>
        /// Display diagnostics from class ModemInfo
        /// </summary>
        public string DisplayDiagnotics()
        {
            return string.Format(
                "ModemInfo attributes: Firmware: {0};\tScript: {1};\tSignal: {2};\tModel: {3};\tImei: {4}\tEsn: {5}\tApn: {6}\tApnU: {7}\tApnP: {8}\tWan: {9}\tNetwork: {10}\tService: {11}\tScript: {12}\tFirmwareFile: {13}\tScriptFile: {14}\tPRL: {15}\tSIM: {16}\tBaud: {17}\tPhone: {18}\tRF: {19}\tIsWifi: {20}\tWifiU: {21}\tWifiP: {22}\tWifiEnabled: {23}\tSerial: {24}\tMode: {25}\tBand: {26}\tRoam: {27}\tNetwork speed: {28}\t",
                ModemInfo.Firmware, ModemInfo.Script, ModemInfo.Signal, ModemInfo.Model, ModemInfo.Imei, ModemInfo.Esn, ModemInfo.Apn, ModemInfo.ApnUsername, 
                ModemInfo.ApnPassword, ModemInfo.Wan, ModemInfo.Network, ModemInfo.Service, ModemInfo.Script, ModemInfo.FirmwareFile, ModemInfo.ScriptFile, ModemInfo.Prl, ModemInfo.SimId,
                ModemInfo.Baud, ModemInfo.Phone, ModemInfo.RfModule, ModemInfo.IsWifi, ModemInfo.WifiSsid, ModemInfo.WifiPassword, ModemInfo.WifiState, ModemInfo.Serial,
                ModemInfo.Mode, ModemInfo.Band, ModemInfo.Roam, ModemInfo.NetworkSpeed);
        }


        /// <summary>
        /// Gets and attribute based on array of text
        /// </summary>
        /// <param name="attribute">Search term</param>
        /// <param name="responseSuccess">tells parent function if operation has been successful</param>
        /// <returns></returns>
        public static string GetItemFromResponse(IEnumerable<string> modemResponse, string attribute, out bool responseSuccess)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            responseSuccess = false;
            SlingshotManager.LogResponse(method + "Look for attribute " + attribute);

            foreach (var s in modemResponse)
            {
                // Matches case-insensitively on "ATTR:" anywhere in the line, so the first line
                // containing the key wins. A key that is a suffix of another (e.g. "RF" inside
                // "+BRPSWD" lines) can match the wrong line if it comes first.
                if (!s.ToUpper().Contains(attribute.ToUpper() + ": ") && !s.ToUpper().Contains(attribute.ToUpper() + ":"))
                {
                    continue;
                }

                var firstColon = s.IndexOf(':');
                // Takes everything after the first colon and trims it, so "FW: 4.2ravn1 build"
                // yields "4.2ravn1 build"; any later colons stay in the value. The -1 branch is
                // unreachable here because the filter above already requires a colon.
                var retVal = firstColon == -1 ? s.Trim() : s.Substring(firstColon + 1, s.Length - 1 - firstColon).Trim();
                SlingshotManager.LogResponse(method + attribute + " key's value  " + retVal);
                responseSuccess = true;
                return retVal;
            }
            SlingshotManager.LogResponse(method + attribute + " key not found");
            return "";
        }

        /// <summary>
        /// Get user name and password from AT+6 NAC
        /// </summary>
        /// <param name="modemResponse">String of response</param>
        /// <param name="attribute">ssxid or password</param>
        /// <returns></returns>
        public static string GetItemFromWifiInfo(string modemResponse, string attribute)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var cleanWords = modemResponse.Trim();
            SlingshotManager.LogResponse(method + "Look for attribute " + attribute);
           
            // Expects at least "ssid,security,passphrase". The SSID is field 0 and the passphrase
            // is field 2.
            if (cleanWords.Split(',').Length < 3)
            {
                SlingshotManager.LogResponse(method + attribute + " does not exists.");
                return "";
            }

            switch (attribute.ToLower())
            {
                case "ssid":
                    return cleanWords.Split(',')[0];
                case "password":
                    return cleanWords.Split(',')[2];
            }
            SlingshotManager.LogResponse(method + attribute + " does not exists.");
            return "";            
        }

        /// <summary>
        /// Get user name and password from AT+6 NAC
        /// </summary>
        /// <param name="modemResponse">String of response</param>
        /// <param name="attribute">username or password</param>
        /// <returns></returns>
        public static string GetItemFromNac(string modemResponse, string attribute)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var cleanWords = modemResponse.Trim();
            SlingshotManager.LogResponse(method + "Look for attribute " + attribute);
           
            // Expects exactly four comma fields, with the username in field 2 and the password in
            // field 3. A comma inside either value makes it return "".
            if (cleanWords.Split(',').Length != 4)
            {
                SlingshotManager.LogResponse(method + attribute + " does not exists.");
                return "";
            }

            switch (attribute)
            {
                case "username":
                    return cleanWords.Split(',')[2].Replace("\"", "");
                case "password":
                    return cleanWords.Split(',')[3].Replace("\"", "");
            }
            SlingshotManager.LogResponse(method + attribute + " does not exists.");
            return "";
        }

        public static string GetItemsFromModeBandRegion(string modemResponse, string attribute)
        {
            //<escape>!ENTERCND="A710";!CUSTOM="PRLREGION",11;!SELRAT=1;^SYSCONFIG=16,3,1,4
            //0 - automatic
            //1 - CDMA
            //2 - LTE
            string results;
            string[] modeSplit;
            switch (attribute)
            {
                case "mode":
                    modeSplit = modemResponse.Split(new[] { @"SELRAT=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (modeSplit.Count() > 1)
                    {
                        results = modeSplit[1].Split(';')[0].Replace("\"", "");
                        int tempInt;
                        // A non-numeric SELRAT value becomes "".
                        if (!int.TryParse(results, out tempInt))
                        {
                            results = "";
                        }
                    }
                    else
                        results = "";
                    break;
                case "band":
                    modeSplit = modemResponse.Split(new[] { "PRLREGION\"," }, StringSplitOptions.RemoveEmptyEntries);
                    if (modeSplit.Count() > 1)  //Split fails
                    {
                        results = modeSplit[1].Split(';')[0];
                    }
                    else
                        results = "";
                    break;
                case "roam":
                    modeSplit = modemResponse.Split(new[] { @"^SYSCONFIG=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (modeSplit.Count() > 1)
                    {
                        modeSplit = modeSplit[1].Split(new[] {','});
                        // Roam is the third of exactly four SYSCONFIG fields, e.g. "16,3,1,4"
                        // gives "1". Any other count gives "".
                        results = modeSplit.Count() == 4 ? modeSplit[2] : "";
                    }
                    else
                        results = "";
                    break;
                default:
                    results = "";
                    break;
            }
            return results;

        }

        /// <summary>
        /// Gets the list of files in the directory
        /// </summary>
        /// <param name="directory">name of the directory to enumerate</param>
        /// <returns>list of string filenames</returns>
        public List<string> GetFiles(string directory)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            if (Directory.Exists(directory))
            {
                SlingshotManager.LogResponse(method + directory + " exists and files retrieved");
                // Only .upd files are listed. A missing directory yields an empty list, so callers
                // get null from LastOrDefault.
                return new List<string>(Directory.GetFiles(directory, "*.upd"));
            }
            else
            {
                var msg = method + directory + " directory is not bundled with this software";
                SlingshotManager.LogResponse(msg, true);
                return new List<string>();
            }
        }

        /// <summary>
        /// Declare overload call to CommandAndResponse. Lowest speed supported by firmware is 9600, 
        /// but we'll do 10 attempts before giving up.
        /// </summary>
        /// <param name="command">Command to send to field hub</param>
        /// <returns></returns>
        public string[] CommandAndResponse(string command)
        {
            // The default sleep is 100, with 10 attempts and a 15-second socket timeout.
            return CommandAndResponse(command, 100, 10, "", 15);
        }

        /// <summary>
        /// Declare overload call to CommandAndResponse. Lowest speed supported by firmware is 9600, 
        /// but we'll do 10 attempts before giving up.
        /// </summary>
        /// <param name="command">Command to send to field hub</param>
        /// <returns></returns>
        public string[] CommandAndResponse(string command, int sleep)
        {
            return CommandAndResponse(command, sleep, 10, "", 15);
        }
        /// <summary>
        /// Declare overload call to CommandAndResponse. Lowest speed supported by firmware is 9600,
        /// but we'll do 10 attempts before giving up.
        /// </summary>
        /// <param name="command">Command to send to field hub</param>
        /// <returns></returns>
        public string[] CommandAndResponse(string command, int sleep, int iterate)
        {
            return CommandAndResponse(command, sleep, iterate, "", 15);
        }
        /// <summary>
        /// Declare overload call to CommandAndResponse. Lowest speed supported by firmware is 9600, 
        /// but we'll do 10 attempts before giving up.
        /// </summary>
        /// <param name="command">Command to send to field hub</param>
        /// <returns></returns>
        public string[] CommandAndResponse(string command, int sleep, int iterate, string sensitiveCmd)
        {
            return CommandAndResponse(command, sleep, iterate, sensitiveCmd, 15);
        }


        /// <summary>
        /// This function will use the SocketManager to send command and process response, 
        /// but it will always leave socket open on completion
        /// </summary>
        /// <param name="command">Command to send to field hub</param>
        /// <returns></returns>
        public string[] CommandAndResponse(string command, int sleep, int iterate, string sensitiveCmd, int socketTimeoutSeconds)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            //Wait MillisecondsBetweenCommands before sending next command
            Thread.Sleep(MillisecondsBetweenCommands);
            var str = string.Format(method + "{0} to send after {1}ms wait",
                sensitiveCmd == "" ? command : sensitiveCmd, MillisecondsBetweenCommands);

            SlingshotManager.LogResponse(str);
            OnSignalUiLog(new LogEventArgs { Data = "Sending " + (sensitiveCmd == "" ? command : sensitiveCmd) + " to field hub" });
            //Allocate memory for command and split points
            var emptyResult = new[] { "" };
            var desiredResult = new[] { "\r\n" };
            
            //We need to close command off with CR+LF
            command = command + "\r\n";   
            
            //Send command
            var success = sensitiveCmd == "" ? SocketManager.SendMessage(command) : SocketManager.SendMessage(command, true);
            
            //Commands are useless if they can't be sent
            if (!success)
            {
                SlingshotManager.LogResponse(method + "Sending command failed", true);
                return emptyResult;
            }

            //Wait for OK and Prompt response.  
            var response = SocketManager.GetMessage(socketTimeoutSeconds);

            if (response == "[DISCONNECTED]")
            {
                SlingshotManager.LogResponse(method + "Failed to get response due to disconnection detection", true);
                return emptyResult;
            }

            // Only replies with OK or ERROR are split into lines. A timeout or any other text
            // returns a single empty string, which callers treat as failure.
            if (response.Contains("OK") || response.Contains("ERROR"))
                return response.Split(desiredResult, StringSplitOptions.RemoveEmptyEntries);
            return emptyResult;

        }

        public string GetModemTypeFromModel(string model)
        {
            // Any model starting with "5" counts as a field hub and anything else as a base
            // station. Letter-prefixed model names such as "BT-5600V2" always give BaseStation.
            return model.StartsWith("5") ? "FieldHub" : "BaseStation";
        }
        #endregion
    }

    #endregion
}
