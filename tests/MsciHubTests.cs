using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.Stubs;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // Connect, diagnostics and settings against the MSCI hub stand-in on 127.0.0.2:8088, which
    // takes the default password, the second one the library tries.
    public class MsciHubTests : IDisposable
    {
        /// <summary>
        /// Read by reflection from Modem's private static SierraDefaultPassword field.
        /// </summary>
        private static readonly string DefaultPassword = ThisMachine.ModemPassword("SierraDefaultPassword");

        private MsciHub _hub;
        private readonly SlingshotManager _manager = new SlingshotManager();

        private void StartHub(string password, string dataFile)
        {
            _hub = new MsciHub("127.0.0.2", 8088, password, dataFile);
            _hub.Start();
        }

        /// <summary>
        /// Returns what getModemInfo reads right after connecting, so a test can compare later
        /// reads against it.
        /// </summary>
        private ModemData Connected(string password)
        {
            StartHub(password, Stand.DataFile("msci-hub.txt"));
            _manager.Connect("127.0.0.2");
            Assert.True(_manager.isConnected);
            return _manager.getModemInfo();
        }

        public void Dispose()
        {
            _hub.Stop();
        }

        [Fact]
        public void ConnectFindsAnMsciHubAndReadsItWithTheDefaultPassword()
        {
            var info = Connected(DefaultPassword);

            Assert.True(_manager.isSierra);
            Assert.Equal("GX440", info.Model);
            Assert.Equal("4.4.3", info.Firmware);
            Assert.Equal("115200", info.Baud);
            Assert.Equal(new[] { "0", "00", "1" }, new[] { info.Mode, info.Band, info.Roam });
            Assert.True(info.IsWifi);
            Assert.Equal("SierraHub", info.WifiSsid);
        }

        /// <summary>
        /// The hub answers 401 to every request here, yet Connected still asserts isConnected, and
        /// the model then reads as an empty string.
        /// </summary>
        [Fact]
        public void AHubThatRefusesEveryPasswordLeavesTheModelEmpty()
        {
            var info = Connected("another password");

            Assert.Equal("", info.Model);
        }

        /// <summary>
        /// The passphrase holds &amp;, &lt; and &gt;, which must be escaped in the XML body.
        /// MsciHub parses that body with XElement.Parse and stores the node's text, so the
        /// read-back compares the unescaped string. Mode is set, but only band and roam are
        /// checked.
        /// </summary>
        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            Connected(DefaultPassword);
            var modem = _manager._modem;

            Assert.True(_manager.setupApn("iot.example", "fielduser", "secret"));
            Assert.True(_manager.SettingBaudRate("57600"));
            Assert.True(_manager.SelectMode1("0", "09", "0"));
            Assert.True(modem.SetWifiInfo("Depot7", "new&phrase<7>"));
            Assert.True(modem.SetWifiState("Disable"));

            var info = _manager.getModemInfo();
            Assert.Equal(new[] { "iot.example", "fielduser", "secret" }, new[] { info.Apn, info.ApnUsername, info.ApnPassword });
            Assert.Equal("57600", info.Baud);
            Assert.Equal(new[] { "09", "0" }, new[] { info.Band, info.Roam });
            Assert.Equal(new[] { "Depot7", "new&phrase<7>" }, new[] { info.WifiSsid, info.WifiPassword });
            Assert.Equal("0", ModemInfo.WifiState);
        }

        /// <summary>
        /// After a first read shows WifiState "1", the hub is replaced by one whose data lacks the
        /// lines for ids 10408, 4507, 4606 and 10451. The temporary file can be deleted at once
        /// because MsciHub reads it in its constructor. The new hub returns nothing for those ids
        /// and answers a write to any of them with an error node. Dispose then stops this second
        /// hub, since the first was already stopped here.
        /// </summary>
        [Fact]
        public void AHubWithoutWifiClearsTheWifiStateAndRefusesWifiSettings()
        {
            Connected(DefaultPassword);
            Assert.Equal("1", ModemInfo.WifiState);
            _hub.Stop();
            var dataFile = Path.GetTempFileName();
            File.WriteAllLines(dataFile, File.ReadLines(Stand.DataFile("msci-hub.txt"))
                .Where(line => !Regex.IsMatch(line, " (10408|4507|4606|10451)=")));
            StartHub(DefaultPassword, dataFile);
            File.Delete(dataFile);

            Assert.False(_manager.getModemInfo().IsWifi);

            Assert.Equal("", ModemInfo.WifiState);
            Assert.False(_manager._modem.SetWifiInfo("Depot7", "new-phrase"));
        }

        /// <summary>
        /// MsciHub accepts &lt;reset/&gt; without changing its values, so the bootstrap's writes
        /// are still there after reboot: the script reads "BOOTSTRAP" and the SSID equals the IMEI
        /// read before.
        /// </summary>
        [Fact]
        public void BootstrapAndRebootAreAcceptedAndTheBootstrapReadBack()
        {
            var before = Connected(DefaultPassword);

            Assert.True(_manager._modem.BootstrapDeviceMsci());
            Assert.True(_manager.reboot(true));

            var info = _manager.getModemInfo();
            Assert.Equal("BOOTSTRAP", info.Script);
            Assert.Equal(before.Imei, info.WifiSsid);
        }
    }
}
