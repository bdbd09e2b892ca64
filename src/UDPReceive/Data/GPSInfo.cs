/*
 * GPSInfo1 reads a length-prefixed text block at pointer: a 2-byte length from BitConverter, then
 * that many bytes taken as characters. Copying stops at the end of the array. amount ends as the
 * total bytes consumed, so a length of 10 gives 12.
 */
namespace Mivatix.Slingshot.UDPReceive.Data
{
    class GPSInfo1 : dataobject
    {
        public int amount;
        public string GPS;
        public GPSInfo1(byte[] data, int pointer)
        {
            amount = System.BitConverter.ToUInt16(data, pointer);

            GPS = "";
            for (int i = pointer + 2; i < pointer + 2 + amount && i < data.Length; i++)
            {
                GPS += (char)data[i];
            }
            amount += 2;

        }

        public string toString()
        {
            return "\nGPS Information:\n" + GPS;
        }

        public string getName()
        {
            return this.GetType().Name;
        }
    }
    class GPSInfo2 { }
    class GPSInfo3 { }
}
