using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivatix.Slingshot.Tests
{
    public class UdpTests
    {
        // A 24-byte BEP header whose byte 23 announces modem information type 2 (bits 7-6)
        // and RF information type 2 (bits 5-4), followed by those two sections.
        private static byte[] Message(string modemStrings, byte rssi, byte roaming, string rfStrings)
        {
            var message = new List<byte>(new byte[24]);
            message[23] = 0xA0;
            var modem = Encoding.ASCII.GetBytes(modemStrings);
            message.AddRange(new[] { (byte)modem.Length, (byte)0 });
            message.AddRange(modem);
            var rf = Encoding.ASCII.GetBytes(rfStrings);
            message.AddRange(new[] { (byte)(rf.Length + 2), rssi, roaming });
            message.AddRange(rf);
            return message.ToArray();
        }

        [Fact]
        public void NewDataDecodesStatusAndUpdatesLabelsOnceTheControlExists()
        {
            var raven = new RavenModem();
            var updates = 0;
            raven.updateModemLabels = () => updates++;

            var message = Message("4.2.1\0cfg7\0prl9\0", 75, 0x80, "LTE\0Carrier One\0");
            raven.newData(message);
            Assert.Equal(0, updates);

            raven.userControlCreated = true;
            raven.newData(message);

            Assert.Equal(1, updates);
            Assert.Equal("-75", raven.UDP_RSSI);
            Assert.Equal("Carrier One", raven.UDP_Network);
            Assert.Equal("LTE", raven.UDP_Service);
            Assert.Equal("1", raven.UDP_Roaming);
            Assert.Equal(new[] { "BepMessage", "ModemInfo2", "RFInformation2" },
                raven.udpManager.Data.Select(d => d.getName()));
        }

        [Fact]
        public void ShortSectionsArePaddedWithEmptyStrings()
        {
            var raven = new RavenModem();

            raven.newData(Message("4.2.1\0", 90, 0x00, "LTE\0"));

            Assert.Equal("-90", raven.UDP_RSSI);
            Assert.Equal("LTE", raven.UDP_Service);
            Assert.Equal("", raven.UDP_Network);
            Assert.Equal("0", raven.UDP_Roaming);
            Assert.Equal(3, raven.udpManager.Data.Count);
        }
    }
}
