/*
 * Holds the values read from or written to a modem, such as versions, identifiers, network and APN
 * settings, Wi-Fi credentials, and the mode, band, roaming and baud settings. It is a plain
 * container with no validation, so any unset value stays null.
 */
namespace Mivatix.Slingshot.Configurator
{
    public class ModemData
    {
#region Properties

        public string Firmware { get; set; }
        public string Script { get; set; }
        public string Signal { get; set; }
        public string Model { get; set; }
        public string Service { get; set; }
        public string Activated { get; set; }
        public string Imei { get; set; }
        public string Esn { get; set; }
        public string Network { get; set; }
        public string Apn { get; set; }
        public string ApnUsername { get; set; }
        public string ApnPassword { get; set; }
        public string Wan { get; set; }
        public string Prl { get; set; }
        /// <summary>
        /// IsWifi is the only bool property, and it defaults to false.
        /// </summary>
        public bool IsWifi { get; set; }
        public string WifiSsid { get; set; }
        public string WifiPassword { get; set; }
        public string Phone { get; set; }
        public string RfModule { get; set; }
        public string Serial { get; set; }
        public string Mode { get; set; }
        public string Band { get; set; }
        public string Roam { get; set; }
        public string Baud { get; set; }

#endregion
    }
    
}
