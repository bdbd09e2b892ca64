/*
 * Uses the same layout as ModemInfo2: a 2-byte length, a 4-byte model id and NUL-separated
 * strings. Here the block carries thirteen strings in a fixed order, from model and phone number
 * through to the SIM card number.
 */
using System.Collections.Generic;

namespace Mivatix.Slingshot.UDPReceive.Data
{
    class ModemInfo3 : dataobject
    {
        public uint modelId;
        public string firmwareVersion;
        public string configurationVersion;
        public string prlVersion;
        public string modemName;
        public string modemModel;
        public string phoneNumber;
        public string serialNumber;
        public string gpsVersion;
        public string rfVersion;
        public string hwVersion;
        public string osVersion;
        public string bootVersion;
        public string simCardNumber;
        public int amount;

        public ModemInfo3(byte[] data, int pointer)
        {
            amount = System.BitConverter.ToUInt16(data, pointer);
            // The string region starts at pointer+6 and is the length minus 4 bytes long, because
            // the length includes the 4-byte model id but not its own 2 bytes.
            List<string> temp = Helper.stringSplitter((Helper.memcpy(0, data, pointer + 6, amount - 4)), amount);
            while (temp.Count < 13) temp.Add("");

            // The model id is read only when at least pointer+6 bytes exist; otherwise it is 0.
            modelId = data.Length >= pointer + 6 ? System.BitConverter.ToUInt32(data, pointer + 2) : 0;
            // The positions are fixed. A block with fewer strings fills the later fields with
            // empty text, because the list was padded to 13 entries.
            modemModel = temp[0];
            phoneNumber = temp[1];
            serialNumber = temp[2];
            modemName = temp[3];
            firmwareVersion = temp[4];
            configurationVersion = temp[5];
            prlVersion = temp[6];
            gpsVersion = temp[7];
            rfVersion = temp[8];
            hwVersion = temp[9];
            osVersion = temp[10];
            bootVersion = temp[11];
            simCardNumber = temp[12];
            // Adds the 2 length bytes, so a stated length of 40 yields an amount of 42.
            amount += 2;

        }

        public string toString()
        {
            return "\nModemInfo:\n" +
                            "modelId: " + modelId + "\n" +
                            "modemModel: " + modemModel + "\n" +
                            "phoneNumber: " + phoneNumber + "\n" +
                            "serialNumber: " + serialNumber + "\n" +
                            "modemName: " + modemName + "\n" +
                            "firmwareVersion: " + firmwareVersion + "\n" +
                            "configurationVersion: " + configurationVersion + "\n" +
                            "prlVersion: " + prlVersion + "\n" +
                            "gpsVersion: " + gpsVersion + "\n" +
                            "rfVersion: " + rfVersion + "\n" +
                            "hwVersion: " + hwVersion + "\n" +
                            "osVersion: " + osVersion + "\n" +
                            "bootVersion: " + bootVersion + "\n" +
                            "simCardNumber: " + simCardNumber;

        }
        public string getName()
        {
            return this.GetType().Name;
        }


    }
}
