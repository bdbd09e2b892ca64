/*
 * Reads a 2-byte length at pointer; the length covers a 4-byte model id at pointer+2 and the
 * NUL-separated strings after it. Missing strings become empty.
 */
using System.Collections.Generic;

namespace Mivatix.Slingshot.UDPReceive.Data
{
    class ModemInfo2 : dataobject
    {
        public uint modelId;
        public string firmwareVersion;
        public string configurationVersion;
        public string prlVersion;
        public int amount;

        public ModemInfo2(byte[] data, int pointer)
        {
            amount = System.BitConverter.ToUInt16(data, pointer);
            // The strings begin at pointer+6 and take length minus 4 bytes. For example, a length
            // of 30 gives 26 string bytes and a final amount of 32. Bytes past the array end stay
            // zero and split off as empty strings.
            List<string> temp = Helper.stringSplitter((Helper.memcpy(0, data, pointer + 6, amount - 4)), amount);
            while (temp.Count < 3) temp.Add("");

            // The model id is read only when the array holds at least pointer+6 bytes; otherwise
            // it is 0.
            modelId = data.Length >= pointer + 6 ? System.BitConverter.ToUInt32(data, pointer + 2) : 0;
            firmwareVersion = temp[0];
            configurationVersion = temp[1];
            prlVersion = temp[2];
            // Adds the 2 length bytes so amount is the full size of the block.
            amount += 2;
        }

        public string toString()
        {
            return "\nModemInfo:\n" +
                            "modelId: " + modelId + "\n" +
                            "firmwareVersion: " + firmwareVersion + "\n" +
                            "configurationVersion: " + configurationVersion + "\n" +
                            "prlVersion: " + prlVersion;

        }
        public string getName()
        {
            return this.GetType().Name;
        }


    }
}
