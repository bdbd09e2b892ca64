/*
 * Reads a one-byte length at pointer, then copies that many bytes and keeps the first
 * NUL-terminated string as the name. A length of 5 gives an amount of 6. Without a NUL in the
 * copied bytes the name is empty.
 */
namespace Mivatix.Slingshot.UDPReceive.Data
{
    class ModemInfo1 : dataobject
    {
        public string modemName;
        public int amount;

        public ModemInfo1(byte[] data, int pointer)
        {
            amount = data[pointer];

            var temp = Helper.stringSplitter((Helper.memcpy(0, data, pointer + 1, amount)), amount);
            payload(temp.Count > 0 ? temp[0] : "");

            amount++;
        }

        public void payload(string ModemName)
        {
            modemName = ModemName;
        }

        public string toString()
        {
            return "\nModemInfo:\n" +
                            "modemName: " + modemName;

        }
        public string getName()
        {
            return this.GetType().Name;
        }


    }
}
