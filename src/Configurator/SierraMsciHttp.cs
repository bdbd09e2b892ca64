using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml;

namespace Mivatix.Slingshot.Configurator
{
    /// <summary>
    /// This is a class for any production purposes.
    /// </summary>
    class SierraMsciHttp
    {
        private const int MsciTimeout = 2000;

        //Following may change with Slingshot-It password to login in MSCI with Sierra Wireless GX440, ES450, etc.
        private string _msciPasswordInUse = "";
        private bool _isSensitive;
        private readonly string[] _msciPassword;
        private string _msciUrl;
        private readonly string _msciUsername;
        /// <summary>
        /// The modem's XML information
        /// </summary>
        private readonly XmlDocument _msciXmlDocument = new XmlDocument();
        private string _msciXml;
        private XmlNode _nodesOfInterest;
        private XmlNodeList _xmlNodeList;
        private string _xml;

        /// <summary>
        /// Creates a new instance of MSCI object with url and login credentials
        /// </summary>
        /// <param name="url">MSCI URL. Should always be 192.168.13.31/diag</param>
        /// <param name="username">Username for login</param>
        /// <param name="password">Password for login</param>
        public SierraMsciHttp(string url, string username, string[] password)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            
            _msciUrl = url;
            _msciUsername = username;
            _msciPassword = password;
            
            SlingshotManager.LogResponse(method + "Initializing MSCI configuration to url");
        }

        /// <summary>
        /// Sets the URL (in case need to reset it periodically or because it changed)
        /// </summary>
        /// <param name="url">New url</param>
        public void SetUrl(string url)
        {
            _msciUrl = url;
        }



        /// <summary>
        /// Gets information of the node for that specific model implementation
        /// </summary>
        /// <param name="nodeToFind">KeyValuePair containing the type to find and the id for Sierra Wireless</param>
        /// <param name="responseSuccess">Determines if data could be retrieved or not</param>
        /// <returns>String with information if Success, string empty if not</returns>
        public string GetInfoFromMsci(KeyValuePair<string, string> nodeToFind, out bool responseSuccess, string attribute)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            responseSuccess = false;

            SlingshotManager.LogResponse(method + "Searching for " + attribute + "(" + nodeToFind.Key + "/ID " + nodeToFind.Value + ") in XML");

            foreach (XmlNode node in _nodesOfInterest.ChildNodes)
            {
                if (node.Attributes != null && (node.Name == nodeToFind.Key && node.Attributes.Count > 0 &&
                                                node.Attributes["id"].Value == nodeToFind.Value))
                {
                    responseSuccess = true;
                    SlingshotManager.LogResponse(method + "Value of " + node.InnerText + " retrieved");
                    return node.InnerText;
                }
            }

            SlingshotManager.LogResponse(method + "Value not retrieved");

            return "";
        }

        /// <summary>
        /// Loads the MSCI read document with 65Kb of information may vary with model
        /// </summary>
        /// <returns></returns>
        public bool LoadMsciDocument()
        {
            return LoadMsciDocument("");
        }

        /// <summary>
        /// Loads a MSCI read document with specific xml nodes
        /// </summary>
        /// <param name="xml">XML to process</param>
        /// <returns>True if document could be loaded, false if not</returns>
        public bool LoadMsciDocument(string xml)
        {
            return LoadMsciDocument(xml, false);
        }

        public bool LoadMsciDocument(string xml, bool isSensitive)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(method + "Attempting to receive MSCI XML");

            _xml = string.IsNullOrEmpty(xml) ? GenerateDiagnosticsXml() : xml;
            _isSensitive = isSensitive;
            //Checking all the posibilities of username and password
            _msciXml = GetMsciXml();

            if (!SetupXmlNodes())
            {
                SlingshotManager.LogResponse(method + "Could not set up xml nodes", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the XML with supported node, and pass it to the network
        /// </summary>
        /// <param name="nodesAndValues">Nodes are KeyValuePair, where first are nodes and second are ID within that node</param>
        /// <param name="responseSuccess">Determines if successful or not</param>
        /// <returns>Response of ok, errpr or blank if not successful</returns>
        public string WriteValues(Dictionary<KeyValuePair<string,string>,string> nodesAndValues, out bool responseSuccess)
        {
            return WriteValues(nodesAndValues, out responseSuccess, false);
        }

        /// <summary>
        /// Overload to specificaly add a reset with writing values
        /// </summary>
        /// <param name="nodesAndValues">Nodes and values to write</param>
        /// <param name="responseSuccess"></param>
        /// <param name="addReset">true - if a reset is needed after writing the values</param>
        /// <returns></returns>
        public string WriteValues(Dictionary<KeyValuePair<string, string>, string> nodesAndValues, out bool responseSuccess, bool addReset)
        {
            var xml = new StringBuilder();
            xml.Append("<body><write>");

            if (nodesAndValues != null)
            {
                foreach (var kvp in nodesAndValues)
                {
                    string node;
                    //If ID is null or empty, it means it is not an attribute, but a specific setting
                    //Network = Verizon doesn't need an attribute, default is not to have any, but decrypting wifi might require attributes
                    if (string.IsNullOrEmpty(kvp.Key.Value))
                    {
                        node = "<{0}>{2}</{3}>";
                    }
                    else
                    {
                        //Password must be encryped if need to be saved
                        if (kvp.Key.Value == "5003")
                        {
                            var encryptedPassword = MsciPassword(kvp.Value);
                            node = "<{0} id=\"{1}\" enc=\"aesmd5\">" + encryptedPassword + "</{3}>";
                        }
                        else
                        {
                            node = "<{0} id=\"{1}\">{2}</{3}>";
                        }
                        
                    }

                    xml.Append(string.Format(node, kvp.Key.Key, kvp.Key.Value, SecurityElement.Escape(kvp.Value), kvp.Key.Key));
                }
            }

            xml.Append(string.Format("</write>{0}</body>", (addReset ? "<reset/>" : "")));

            return WriteToMsci(xml.ToString(), out responseSuccess);
        }

        /// <summary>
        /// Sends a reset command. This function will stop the COM port. It requires reopening it and
        /// an extra delay/pause to be able to re-establish the MSCI session
        /// </summary>
        /// <param name="responseSuccess">Determines if could or not be set</param>
        /// <returns></returns>
        public string SendReset(out bool responseSuccess)
        {
            return WriteToMsci("<body><reset/></body>", out responseSuccess);
        }

        //Encrypts passord with id 5003 in any xml according to sent password in Sierra Wireless
        private string MsciPassword(string password)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            try
            {
                return MsciEncryption.AesMd5Encrypt(_msciPasswordInUse, password);
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Error comparing versions - " + ex.Message);
                return password;
            }
        }

        /// <summary>
        /// Sends request to MSCI and stores the response in a variable
        /// </summary>
        /// <param name="xml">xml to send to MSCI</param>
        /// <param name="responseSuccess">Response after the message is sent</param>
        /// <returns>string with response</returns>
        private string CommandAndResponse(string xml, out bool responseSuccess)
        {
            return CommandAndResponse(xml, out responseSuccess, false);
        }

        /// <summary>
        /// Overload to use on write only
        /// </summary>
        /// <param name="xml">XML containing the data to send</param>
        /// <param name="responseSuccess">out parameter to use on main function to retrieve response data</param>
        /// <param name="isWriting">true if we need to check for error while applying data</param>
        /// <returns></returns>
        private string CommandAndResponse(string xml, out bool responseSuccess, bool isWriting)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(method + "Sending data " + ( _isSensitive ? "************" : xml));
            responseSuccess = false;

            try
            {
                using (var w = new WebClientWithTimeout())
                {
                    w.Timeout = MsciTimeout;
                    w.Credentials = new NetworkCredential(_msciUsername, _msciPasswordInUse);
                    var response = w.UploadString(_msciUrl, xml);

                    if (response.ToLower().Contains("readresponse"))
                    {
                        //When writing need to check also for the error node
                        if (isWriting)
                        {
                            if (!response.ToLower().Contains("<error"))
                            {
                                SlingshotManager.LogResponse(method + "Clean XML response received from Sierra");
                                responseSuccess = true;
                            }
                            else
                            {
                                SlingshotManager.LogResponse(method + "Error node noticed in XML response from Sierra");
                            }
                        }
                        else
                        {
                            responseSuccess = true;
                        }
                        

                        return response;
                    }

                    return "";
                }
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Could not write " + (_isSensitive ? "************" : xml) + "Error: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Generates xml for diagnostics depending on the information on the file
        /// </summary>
        /// <returns>string with xml to send to modem to extract its information</returns>
        private static string GenerateDiagnosticsXml()
        {
            var xml = new StringBuilder();
            xml.Append("<body><read>");
            foreach (var item in Modem.SierraXmlNodes)
            {
                xml.Append("<data id=\"" + item.Value.Value + "\" />");
            }

            xml.Append("</read></body>");

            return xml.ToString();
        }

        private string GetMsciXml()
        {
            //First check if we even have connection towards 
            if (!DownloadFile.CheckForInternetConnection(_msciUrl))
            {
                //No need to iterate when there is not network to check for ethernet
                return "";
            }

            foreach (var pass in _msciPassword)
            {
                _msciPasswordInUse = pass;

                var xmlData = GetMsciXmlData();

                if (xmlData != "")
                    return xmlData;
            }

            //Return nothing of consequence
            return "";
        }

        private string GetMsciXmlData()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(_msciPasswordInUse.Contains("#") ? method + "Sending Slingshot Sierra password" : method + "Sending default Sierra password");
            SlingshotManager.LogResponse(method + "WebClient initialized. Attempting to get XML using " + _xml);

            bool responseSuccess;
            var xmlResponse = CommandAndResponse(_xml, out responseSuccess);
            if (!responseSuccess)
            {
                SlingshotManager.LogResponse(method + "Error getting data from MSCI. Response received " + xmlResponse, true);
                return "";
            }
            SlingshotManager.LogResponse(method + "Response received " + xmlResponse );
            return xmlResponse;
        }

        private bool SetupXmlNodes()
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            if (string.IsNullOrEmpty(_msciXml))
            {
                SlingshotManager.LogResponse(method + "Empty message received from MSCI", true);
                return false;
            }

            //XML needs headers or this will not fail, but will return null all the time
            if (!_msciXml.StartsWith("<?xml"))
            {
                SlingshotManager.LogResponse(method + "Adding XML headers");
                _msciXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + _msciXml;
            }
            try
            {
                _msciXmlDocument.LoadXml(_msciXml);
                _xmlNodeList = _msciXmlDocument.SelectNodes("/body/readResponse");
                if (_xmlNodeList == null || _xmlNodeList.Count == 0)
                {
                    return false;
                }
                _nodesOfInterest = _xmlNodeList[0];
                SlingshotManager.LogResponse(method + "Loaded XML in memory and extracted nodes for enumeration");
                return true;
            }
            catch (Exception ex)
            {
                SlingshotManager.LogResponse(method + "Caught exception: " + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Writes a command to the modem
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="responseSuccess"></param>
        /// <returns></returns>
        private string WriteToMsci(string xml, out bool responseSuccess)
        {
            var method = "[" + MethodBase.GetCurrentMethod().Name + "]: ";

            SlingshotManager.LogResponse(method + "Attempting to write value " + (_isSensitive ? "************" : xml));

            var response = CommandAndResponse(xml, out responseSuccess, true);

            if (!responseSuccess)
            {
                SlingshotManager.LogResponse(method + "Failed to write data. Response received " + (_isSensitive ? "************" : response), true);
                return "";
            }

            SlingshotManager.LogResponse(method + "Data written. Response received " + (_isSensitive ? "************" : response));
            return response;
        }
    }
}
