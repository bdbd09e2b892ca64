/*
 * Builds raw BEP datagrams by hand and feeds them to RavenModem.newData, then checks the decoded
 * sections left in udpManager.Data and the RSSI, network, service and roaming strings derived from
 * them. The assembly-wide attribute turns off parallel test runs, which the other test classes
 * rely on because they share the static ModemInfo state and fixed local ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivatix.Slingshot.UDPReceive.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivatix.Slingshot.Tests
{
    public class UdpTests
    {
        // A 24-byte BEP header with event id 74565 (bytes 18-21), whose byte 23 announces modem
        // information type 2 (bits 7-6), RF information type 2 (bits 5-4) and GPS information
        // type 1 (bits 1-0), followed by those sections; the modem section starts with model id 5830.
        private static byte[] Message(string modemStrings, byte rssi, byte roaming, string rfStrings, string gpsText)
        {
            var message = new List<byte>(new byte[18]);
            message.AddRange(BitConverter.GetBytes(74565));
            message.AddRange(new byte[] { 0, 0xA1 });
            var modem = Encoding.ASCII.GetBytes(modemStrings);
            // The modem length counts the 4-byte model id as well as the strings, so
            // "4.2.1\0cfg7\0prl9\0" (16 bytes) gives 20.
            message.AddRange(BitConverter.GetBytes((ushort)(modem.Length + 4)));
            message.AddRange(BitConverter.GetBytes(5830));
            message.AddRange(modem);
            var rf = Encoding.ASCII.GetBytes(rfStrings);
            // The RF length is one byte that also covers the RSSI and roaming bytes, so
            // "LTE\0Carrier One\0" (16 bytes) gives 18.
            message.AddRange(new[] { (byte)(rf.Length + 2), rssi, roaming });
            message.AddRange(rf);
            var gps = Encoding.ASCII.GetBytes(gpsText);
            // The GPS length covers only the text, so an empty text gives a zero length, as in the
            // second test.
            message.AddRange(BitConverter.GetBytes((ushort)gps.Length));
            message.AddRange(gps);
            return message.ToArray();
        }

        [Fact]
        public void NewDataDecodesStatusAndUpdatesLabelsOnceTheControlExists()
        {
            var raven = new RavenModem();
            var updates = 0;
            raven.updateModemLabels = () => updates++;

            var message = Message("4.2.1\0cfg7\0prl9\0", 75, 0x80, "LTE\0Carrier One\0", "51.9225,4.47917");
            raven.newData(message);
            // Decoding alone must not fire the callback; labels are refreshed only once
            // userControlCreated is set.
            Assert.Equal(0, updates);

            raven.userControlCreated = true;
            raven.newData(message);

            Assert.Equal(1, updates);
            // RSSI byte 75 comes back negated as "-75", and roaming byte 0x80 reads as "1" while
            // 0x00 in the next test reads as "0".
            Assert.Equal("-75", raven.UDP_RSSI);
            Assert.Equal("Carrier One", raven.UDP_Network);
            Assert.Equal("LTE", raven.UDP_Service);
            Assert.Equal("1", raven.UDP_Roaming);
            Assert.Equal(new[] { "BepMessage", "ModemInfo2", "RFInformation2", "GPSInfo1" },
                raven.udpManager.Data.Select(d => d.getName()));
            Assert.Equal(74565u, ((BepMessage)raven.udpManager.Data[0]).eventId);
            var modem = (ModemInfo2)raven.udpManager.Data[1];
            Assert.Equal(5830u, modem.modelId);
            Assert.Equal(new[] { "4.2.1", "cfg7", "prl9" }, new[] { modem.firmwareVersion, modem.configurationVersion, modem.prlVersion });
            Assert.Equal("51.9225,4.47917", ((GPSInfo1)raven.udpManager.Data[3]).GPS);
        }

        [Fact]
        public void ShortSectionsArePaddedWithEmptyStrings()
        {
            var raven = new RavenModem();

            // With one modem string, one RF string and no GPS text, the missing fields come back
            // empty and all four sections are still recorded.
            raven.newData(Message("4.2.1\0", 90, 0x00, "LTE\0", ""));

            Assert.Equal("-90", raven.UDP_RSSI);
            Assert.Equal("LTE", raven.UDP_Service);
            Assert.Equal("", raven.UDP_Network);
            Assert.Equal("0", raven.UDP_Roaming);
            Assert.Equal(4, raven.udpManager.Data.Count);
        }
    }
}
