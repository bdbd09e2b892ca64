using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Mivatix.Slingshot.Configurator
{
    /// <summary>
    /// This class has the scope of holding the modem information between
    /// method calls.
    /// 
    /// This class can be enhanced to control information organization and
    /// limitation depending on the modem model.
    /// </summary>
    public static class ModemInfo
    {
        public static string FirmwareFile;
        public static string ScriptFile;

        //First time getters
        private static string _baud;
        private static string _simId;
        public static string Firmware { get; set; }
        public static string Script { get; set; }
        public static string Signal { get; set; }
        public static string Model { get; set; }

        //Second time getters
        public static string Service { get; set; }
        public static string Activated { get; set; }
        public static string Imei { get; set; }
        public static string Esn { get; set; }
        public static string Network { get; set; }
        public static string NetworkSpeed { get; set; }
        public static string Apn { get; set; }
        public static string ApnInConfig { get; set; }
        public static string ApnUsername { get; set; }
        public static string ApnPassword { get; set; }
        public static string Wan { get; set; }
        public static string Prl { get; set; }

        //Last time getters
        public static bool IsWifi { get; set; }
        public static string WifiSsid { get; set; }
        public static string WifiPassword { get; set; }
        public static string Phone { get; set; }
        public static string RfModule { get; set; }
        public static string Serial { get; set; }

        //Diagnostics
        public static string Mode { get; set; }
        public static string Band { get; set; }
        public static string Roam { get; set; }

        //Other
        public static string WifiState { get; set; }
        public static bool WorkingOnModem { get; set; }

        public static bool ApnAble
        {
            get
            {
                try
                {
                    return ((GetNetworkFromModel() == "ATT") || (IsSierraModel()));
                }
                catch
                {
                    //No information about modem
                    return false;
                }
            }
        }

        /// <summary>
        /// If baud has more values, it will parse it and only uptake the data
        /// rate (which is the first value when looking to extract from an MSCI device)
        /// </summary>
        public static string Baud
        {
            get { return _baud; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _baud = "";
                    return;
                }

                _baud = value.Split(',')[0];
            }
        }

        public static string SimId
        {
            get
            {
                if (string.IsNullOrEmpty(_simId))
                    return "";

                _simId = Regex.Replace(_simId, "[^0-9]", "");
                return _simId.Length > 20 ? _simId.Substring(0, 20) : _simId;
            }
            set { _simId = value; }
        }
        /// <summary>
        /// Model is returned with cdma land bt or ut verizon model formats. Needs to clean
        /// it to leave it as BTxxxx format
        /// </summary>
        public static string GetCleanModel()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                return string.IsNullOrEmpty(Model) ? "" : Model.Split(' ')[0].Trim();
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Model is " + Model + ": " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Returns network from Model. Assuming the network is written on the model
        /// Example: model BT500 cdma Verizon --> returns Verizon
        /// </summary>
        public static string GetCleanNetwork()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                //Network can still be blank if model parsing had any errors earlier. 

                if (Model.Length == 0)
                    return "";

                var networkInModel = Model.Split(' ').Length > 1 ? Model.Split(' ')[1] : "";
                return Network == "" ? networkInModel : Network.Replace(",", "").Trim();
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Model is " + Model + " and Network is " + Network + ": " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Returns WAN without CDMA
        /// </summary>
        public static string GetCleanWan()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                return Wan.Length == 0 ? "" : Wan.Split(',')[0].Trim();
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "WAN is " + Wan + ": " + ex.Message, true);
                return "";
            }

        }

        /// <summary>
        /// Gets firmware files in a cleaner fashion.
        /// </summary>
        /// <example>
        /// Input: firmware\BT500_uC_415_1018.upd
        /// Output: uC - 415, made to be displayed on  app GUIs to act as an user friendly reference
        /// </example>
        public static string GetCleanAppFirmware()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                // If is Sierra, change to the new Sierra firmware management. GetCleanAppFirmware is used to
                // return the name for the firmware found as a match (since we are using exact matches
                // for Sierras).
                if (IsSierraModel())
                {
                    return FirmwareFile; //Full string to firmware. This will help to retrieve the complete data for updating
                }

                return FirmwareFile.Length == 0 ? "" : FirmwareFile.Split('\\')[2].Trim().Split('_')[1];
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + FirmwareFile + " in question: " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Gets firmware string in a cleaner fashion.
        /// </summary>
        /// <example>
        /// Input: uC - 415 - 1018
        /// Output: uC - 415
        /// 
        /// Modified to retrieve "BT" models firmware as the first item in an split
        /// with ' '
        /// </example>
        public static string GetCleanFirmware()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                return Firmware.Length == 0 ? "" : Firmware.Split(' ')[0].Trim();
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Firmware is " + Firmware + ": " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Gets script string in a cleaner fashion.
        /// </summary>
        /// <example>
        /// Input: script\BT500-VZW-Script-R9-07202016.upd
        /// Output: BTxxx-SERVICE-Script-R9-YYYY, with xxx = model, SERVICE = VZW/ATT, and YYYY date
        /// </example>
        public static string GetCleanAppScript()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                return ScriptFile.Length == 0 ? "" : ScriptFile.Split('\\')[2].Replace(".upd", "");
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Script file is " + ScriptFile + ": " + ex.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Gets phone number without the leading country code
        /// </summary>
        public static string GetCleanPhone()
        {
            if (string.IsNullOrEmpty(Phone))
                return "";

            //Split country code if any
            if (Phone.StartsWith("1"))
            {
                return Phone.Length == 1 ? "" : Phone.Substring(1);
            }
            return Phone;
        }

        /// <summary>
        /// Looks at the current loaded modem and determines if it is a Sierra Wireless Gx440 or ES450
        /// </summary>
        public static bool IsSierraModel()
        {
            return IsSierraModel("");
        }

        /// <summary>
        /// Looks at the current loaded modem (or new if set) and determines if it is a Sierra Wireless Gx440 or ES450
        /// </summary>
        public static bool IsSierraModel(string model)
        {
            var modelInMemory = model;
            if (model == "")
            {
                modelInMemory = Model;
            }

            //Gx loaded up will return "440" "450" and "GX"
            if ((modelInMemory.Contains("440") || modelInMemory.Contains("450"))
                && (modelInMemory.ToUpper().Contains("GX") || modelInMemory.ToUpper().Contains("ES")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts esn info into int
        /// </summary>
        /// <param name="esn">hexadecimal esn to convert</param>
        /// <returns>int converted esn</returns>
        public static string ConvertEsnToInt(string esn)
        {
            if (esn.Length != 8)
                return esn;

            //Bytes p2&p3
            var bytes2And3 = esn.Substring(0, 2);
            var esnint3 = Convert.ToInt32(bytes2And3, 16).ToString(System.Globalization.CultureInfo.CurrentCulture).PadLeft(3, '0');
            //Bytes 4-6
            var bytes4To6 = esn.Substring(2, esn.Length - 2);
            var esnint2 = Convert.ToInt32(bytes4To6, 16).ToString(System.Globalization.CultureInfo.CurrentCulture).PadLeft(8, '0');
            return esnint3 + esnint2;
        }

        public static string GetNetworkFromModel()
        {
            return (Model.Contains("8")) ? "ATT" : "Verizon";
        }

        /// <summary>
        /// Determines if modem mode is a Msci or Sierra response
        /// </summary>
        public static string GetCleanMode()
        {
            if (string.IsNullOrEmpty(Mode))
                return "";

            string convertedMode;
            try
            {
                convertedMode = IsSierraModel() ? AttributeNames.SierraModes[Mode] : AttributeNames.BtModes[Mode];
            }
            catch (Exception)
            {
                convertedMode = "NA";
            }

            return convertedMode;
        }

        /// <summary>
        /// Determines which band it is looking for and grabs the text value
        /// from Msci or Sierra
        /// </summary>
        public static string GetCleanBand()
        {
            //Determine which band is working on the device
            if (string.IsNullOrEmpty(Band))
                return "";

            string convertedBand;
            try
            {
                if (IsSierraModel())
                {
                    convertedBand = Band.Length == 1 ? AttributeNames.SierraBands["0" + Band] : AttributeNames.SierraBands[Band];
                }
                else
                {
                    convertedBand = AttributeNames.BtBands[Band];
                }
            }
            catch (Exception)
            {
                convertedBand = "NA";
            }

            return convertedBand;
        }

        /// <summary>
        /// Converts the roam code to a string value depending on if MSCI or Sierra was found
        /// </summary>
        public static string GetCleanRoam()
        {
            if (string.IsNullOrEmpty(Roam))
                return "";

            string convertedRoam;
            try
            {
                convertedRoam = IsSierraModel() ? AttributeNames.SierraRoam[Roam] : AttributeNames.BtRoam[Roam];
            }
            catch (Exception)
            {
                convertedRoam = "NA";
            }

            return convertedRoam;
        }

        /// <summary>
        /// Clears the information for use on the next machine without needing to restart app
        /// </summary>
        public static void ClearInformation()
        {
            Firmware = "";
            Script = "";
            Signal = "";
            Model = "";
            Service = "";
            Activated = "";
            Imei = "";
            Esn = "";
            Network = "";
            NetworkSpeed = "";
            Apn = "";
            ApnInConfig = "";
            ApnUsername = "";
            ApnPassword = "";
            Wan = "";
            Prl = "";
            IsWifi = false;
            WifiSsid = "";
            WifiPassword = "";
            Phone = "";
            RfModule = "";
            Serial = "";
            FirmwareFile = "";
            ScriptFile = "";
            SimId = "";
            Baud = "";

            Mode = "";
            Band = "";
            Roam = "";
            WifiSsid = "";
            WifiState = "";
            WorkingOnModem = false;
        }
    }
}
