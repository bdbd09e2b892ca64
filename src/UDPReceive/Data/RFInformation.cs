/*
 * Three RF block types, each starting with a one-byte length; amount adds one for that prefix.
 * RFInformation1 and RFInformation2 store the second byte as a magnitude and negate it, so 85
 * becomes -85 RSSI. RFInformation3 only skips the block.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Mivatix.Slingshot.UDPReceive.Data
{
    class RFInformation1 : dataobject
    {
        public int amount;
        public uint RSSITemp;
        public int RSSI;

        public RFInformation1(byte[] data, int pointer)
        {
            amount = data[pointer];

            RSSITemp = data[pointer + 1];
            RSSI = (int)RSSITemp * (-1);
            amount++;
        }

        public string toString()
        {
            return "\nRF Information:\nRSSI: " + RSSI;
        }

        public string getName()
        {
            return this.GetType().Name;
        }
    }
    class RFInformation2 : dataobject
    {
        public int amount;
        public uint RSSITemp;
        public int RSSI;
        public uint roaming;
        public string serviceType;
        public string carrier;

        public RFInformation2(byte[] data, int pointer)
        {
            amount = data[pointer];
            RSSITemp = data[pointer + 1];
            RSSI = (int)RSSITemp * (-1);
            Debug.WriteLine("Roaming raw byte: " + data[pointer + 2]);
            // Roaming is the top bit of the third byte, so 0x80 gives 1 and 0x7F gives 0.
            roaming = (((uint)data[pointer + 2] >> 7) & 1);

            // The length covers the RSSI byte, the roaming byte and the strings, so the strings
            // start at pointer+3 and span length minus 2 bytes. A length of 20 gives 18 bytes and
            // an amount of 21. Missing strings become empty.
            List<string> temp = Helper.stringSplitter(Helper.memcpy(0, data, pointer + 3, amount - 2), amount - 2);
            while (temp.Count < 2) temp.Add("");
            serviceType = temp[0];
            carrier = temp[1];

            amount++;
        }

        public string toString()
        {
            return "\nRF Information:\nRSSI: " + RSSI + "\nroaming: " + roaming + "" +
                "\nserviceType: " + serviceType + "\ncarrier: " + carrier;

        }

        public string getName()
        {
            return this.GetType().Name;
        }
    }
    class RFInformation3 : dataobject
    {
        public int amount;

        public RFInformation3(byte[] data, int pointer)
        {
            amount = data[pointer];
            amount++;
        }

        public string toString()
        {
            return "\nRF Information:\nNot implemented";
        }

        public string getName()
        {
            return this.GetType().Name;
        }
    }
}
