/*
 * Holds one modem's connection details and turns each received status packet into display strings.
 * newData passes the raw bytes to its UDPManager, which replaces its Data list. It then scans the
 * decoded records for RF information to refresh the RSSI, network, service and roaming strings,
 * and finally raises updateModemLabels. The GetClean methods translate raw codes held in modemData
 * through AttributeNames tables, choosing the Sierra or Bt table by isSierra.
 */
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.UDPReceive;
using Mivatix.Slingshot.UDPReceive.Data;
using System;




namespace Mivatix.Slingshot
{   
    public class RavenModem
    {
        //delegates
        public delegateUpdateModem updateModemLabels;


        public UDPManager udpManager;
        private string _address;
        private string _port;

        private ModemType _modemType;

        private ModemData _modemData;

        private bool _isSierra;

        public bool userControlCreated = false;

        /// <summary>
        /// These four strings start as "-" and keep their last values until a packet with an
        /// RFInformation1 or RFInformation2 record arrives; packets without one leave them
        /// unchanged.
        /// </summary>
        public string UDP_RSSI ="-";
        public string UDP_Network = "-";
        public string UDP_Service = "-";
        public string UDP_Roaming = "-";

        public bool forcedConnection = false;

        public RavenModem()
        {
            this.udpManager = new UDPManager();
        }

        public void newData(byte[] data)
        {
            this.udpManager.decomposeMessage(data);
            // modem UDP status
            foreach (dataobject current in this.udpManager.Data)
            {
                // decomposeMessage adds at most one RF record per packet, so only one of these
                // branches can match; an RFInformation3 record matches neither and changes
                // nothing.
                if (current.getName().Equals("RFInformation1"))
                {
                    this.UDP_RSSI = Convert.ToString(((RFInformation1)current).RSSI);
                }
                if (current.getName().Equals("RFInformation2"))
                {
                    RFInformation2 rfInformation = (RFInformation2)current;
                    this.UDP_RSSI = Convert.ToString(rfInformation.RSSI);
                    this.UDP_Service = rfInformation.serviceType;
                    this.UDP_Network = rfInformation.carrier;
                    this.UDP_Roaming = Convert.ToString(rfInformation.roaming);
                }
            }

            // The callback fires only when a handler is attached and userControlCreated has been
            // set, so packets arriving earlier still update the strings but raise nothing.
            if (updateModemLabels != null && userControlCreated)
                updateModemLabels();
        }

        // PROPERTY ACCESSORS
        public string address
        {
            get
            {
                return this._address;
            }
            set
            {
                this._address = value;
            }
        }
        public string port
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }
        public ModemType modemType
        {
            get
            {
                return this._modemType;
            }
            set
            {
                this._modemType = value;
            }
        }
        public ModemData modemData
        {
            get
            {
                return this._modemData;
            }
            set
            {
                this._modemData = value;
            }
        }
        public bool isSierra
        {
            get
            {
                return this._isSierra;
            }
            set
            {
                this._isSierra = value;
            }
        }


        // Conversion methods
        public string GetCleanMode()
        {
            // A null or empty Mode gives "" without touching the lookup tables; modemData itself
            // must already be assigned, or this line throws NullReferenceException.
            if (string.IsNullOrEmpty(this.modemData.Mode))
            {
                return "";
            }
            if (isSierra)
            {
                return AttributeNames.SierraModes[this.modemData.Mode];
            }
            else
            {
                return AttributeNames.BtModes[this.modemData.Mode];
            }
        }
        public string GetCleanBand()
        {
            if (string.IsNullOrEmpty(this.modemData.Band))
            {
                return "";
            }
            else
            {
                // Same rule as GetCleanMode, written as a conditional: isSierra picks the table
                // and the raw Band code is the key.
                return isSierra ? AttributeNames.SierraBands[this.modemData.Band] : AttributeNames.BtBands[this.modemData.Band];
            }
        }
        public string GetCleanRoam()
        {
            if (string.IsNullOrEmpty(this.modemData.Roam))
            {
                return "";
            }
            if (isSierra)
            {
                return AttributeNames.SierraRoam[this.modemData.Roam];
            }
            else
            {
                return AttributeNames.BtRoam[this.modemData.Roam];
            }
        }
    }
}
