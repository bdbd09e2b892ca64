/*
 * Data shapes that Newtonsoft.Json fills from a response describing hub models. FieldHubs holds
 * two lists of FieldHubInfo entries plus an error message, and each FieldHubInfo gives a model's
 * firmware and script versions, the URLs to download them from, and its socket settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mivatix.Slingshot.Configurator
{
    public class FieldHubInfo
    {
        [JsonProperty("device_model_id")]
        public
#region Properties
        string Model { get; set; }
        [JsonProperty("firmware_version")]
        public
        string FirmwareVersion { get; set; }
        [JsonProperty("script_version")]
        public
        string ScriptVersion { get; set; }
        [JsonProperty("firmware_url")]
        public
        string FirmwareUrl { get; set; }
        [JsonProperty("script_url")]
        public
        string ScriptUrl { get; set; }
        [JsonProperty("valid_script_versions")]
        public
        string[] ValidScriptVersions { get; set; }
        /// <summary>
        /// Cdma and Wifi carry no JsonProperty attribute, so they bind to JSON keys that match the
        /// property name.
        /// </summary>
        public
        bool Cdma { get; set; }
        public
        bool Wifi { get; set; }
        [JsonProperty("usb_socket")]
        public
        string UsbSocket { get; set; }
        [JsonProperty("eth_socket")]
        public
        string EthernetSocket { get; set; }
#endregion
    }

    public class FieldHubs 
    {
        /// <summary>
        /// Each list holds FieldHubInfo entries.
        /// </summary>
        [JsonProperty("fh_model_id_list")]
        public
#region Properties
        List<FieldHubInfo> FHs { get; set; }
        [JsonProperty("bm_model_id_list")]
        public
        List<FieldHubInfo> Bases { get; set; }
        [JsonProperty("error_msg")]
        public
        string ErrorMessage { get; set; }
#endregion
    }
}
