/*
 * Drives SlingshotManager and Modem against a BtHub on loopback, started fresh for each test with
 * its values loaded from bt-hub.txt. StartHub or Connected brings up the hub and logs in. Dispose
 * closes the manager's connection before stopping the listener, because stopping a TcpListener
 * leaves accepted connections open, and the hub's Serve loop ends only when its client closes.
 * BtHub keeps every accepted write in memory, so a setting written through the manager is checked
 * by reading it back with getModemInfo in the same test.
 */
using System;
using System.IO;
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.Stubs;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // Connect, diagnostics, settings and the log against the BT hub stand-in on 127.0.0.1:6070.
    public class BtHubTests : IDisposable
    {
        /// <summary>
        /// Read by reflection from Modem's private static BlueTreePassword field, so the hub
        /// demands exactly the password the library sends.
        /// </summary>
        private static readonly string Password = ThisMachine.ModemPassword("BlueTreePassword");

        /// <summary>
        /// Stays null in a test that never starts a hub, which is why Dispose checks it.
        /// </summary>
        private BtHub _hub;
        private readonly SlingshotManager _manager = new SlingshotManager();

        private void StartHub(string password, int port = 6070)
        {
            _hub = new BtHub("127.0.0.1", port, password, Stand.DataFile("bt-hub.txt"));
            _hub.Start();
        }

        /// <summary>
        /// Returns the manager's _modem so a test can call Modem methods directly; the assert stops
        /// the test early if the connection failed.
        /// </summary>
        private Modem Connected()
        {
            StartHub(Password);
            _manager.Connect("127.0.0.1");
            Assert.True(_manager.isConnected);
            return _manager._modem;
        }

        public void Dispose()
        {
            if (_manager.isConnected)
                _manager.closeConnection();
            if (_hub != null)
                _hub.Stop();
        }

        /// <summary>
        /// After closeConnection the modem reports itself logged out and ConfirmConnection fails,
        /// so no session is left behind.
        /// </summary>
        [Fact]
        public void ConnectLogsInWithThePasswordAndCloseConnectionEndsIt()
        {
            var modem = Connected();
            Assert.True(modem.LoggedIn);
            Assert.False(_manager.isSierra);

            _manager.closeConnection();

            Assert.False(_manager.isConnected);
            Assert.False(modem.LoggedIn);
            Assert.False(modem.ConfirmConnection());
        }

        /// <summary>
        /// WrongPasswordCount is static and shared by every test, so it is zeroed first. BtHub
        /// answers the wrong password with "Invalid password" and drops the connection, and exactly
        /// one refusal is counted.
        /// </summary>
        [Fact]
        public void ConnectWithAWrongPasswordDoesNotLogIn()
        {
            SlingshotManager.WrongPasswordCount = 0;
            StartHub("another password");

            _manager.Connect("127.0.0.1");

            Assert.False(_manager._modem.LoggedIn);
            Assert.Equal(1, SlingshotManager.WrongPasswordCount);
        }

        /// <summary>
        /// 46070 is above 32767, the largest signed 16-bit value, and Port is given as a string, so
        /// this checks that a port past that limit still reaches the connection.
        /// </summary>
        [Fact]
        public void ConnectModemReachesAHubOnAPortAbove32767()
        {
            StartHub(Password, 46070);
            var modem = new Modem(new FieldHubs(), new SocketInfo { Ip = "127.0.0.1", Port = "46070" });

            Assert.True(modem.ConnectModem());
            modem.DisconnectModem();
        }

        [Fact]
        public void ConnectWhereNothingListensIsNotConnected()
        {
            _manager.Connect("127.0.0.3");

            Assert.False(_manager.isConnected);
            Assert.Null(_manager._modem);
        }

        /// <summary>
        /// The expected strings are the hub's initial values from bt-hub.txt; DisplayDiagnotics is
        /// checked only for the model part of its text.
        /// </summary>
        [Fact]
        public void GetModemInfoReportsTheHubsValues()
        {
            var modem = Connected();

            var info = _manager.getModemInfo();

            Assert.Equal("BT-5830V2", info.Model);
            Assert.Equal("4ravn2 build 1018", info.Firmware);
            Assert.Equal("BT5830-ATT-Script-R9-07202016", info.Script);
            Assert.Equal("356938035643809", info.Imei);
            Assert.Equal("broadband", info.Apn);
            Assert.Equal("", info.ApnUsername);
            Assert.Equal("115200", info.Baud);
            Assert.Equal(new[] { "0", "2", "1" }, new[] { info.Mode, info.Band, info.Roam });
            Assert.True(info.IsWifi);
            Assert.Equal("FieldHub", info.WifiSsid);
            Assert.Equal("hub-passphrase", info.WifiPassword);
            Assert.Contains("Model: BT-5830V2;", modem.DisplayDiagnotics());
        }

        /// <summary>
        /// ThisMachine.Log gathers console output and the modem's UI log while setupApn runs, so
        /// the password must appear in neither. BtHub reports a stored +BCPNAC value with its
        /// single quotes changed to double ones, the quoted form that GetItemFromNac parses in
        /// ParsingTests.
        /// </summary>
        [Fact]
        public void SetupApnIsReportedNextAndItsPasswordNeverLogged()
        {
            var modem = Connected();

            var log = ThisMachine.Log(() => Assert.True(_manager.setupApn("iot.example", "fielduser", "secret")), modem);

            Assert.DoesNotContain("secret", log);

            var info = _manager.getModemInfo();
            Assert.Equal(new[] { "iot.example", "fielduser", "secret" }, new[] { info.Apn, info.ApnUsername, info.ApnPassword });
        }

        [Fact]
        public void SettingBaudRateSetsANumberAndRefusesAnythingElse()
        {
            Connected();

            Assert.False(_manager.SettingBaudRate("fast"));
            Assert.True(_manager.SettingBaudRate("57600"));

            Assert.Equal("57600", _manager.getModemInfo().Baud);
        }

        [Fact]
        public void SelectModeSetsModeBandAndRoam()
        {
            Connected();

            Assert.True(_manager.SelectMode1("3", "4", "0"));
            Assert.True(_manager.writeToNand());

            var info = _manager.getModemInfo();
            Assert.Equal(new[] { "3", "4", "0" }, new[] { info.Mode, info.Band, info.Roam });
        }

        /// <summary>
        /// ModemInfo.WifiState is static, so it is read after getModemInfo and shows "0" for the
        /// disabled state.
        /// </summary>
        [Fact]
        public void WifiInfoAndStateAreReportedNextAndThePassphraseNeverLogged()
        {
            var modem = Connected();

            var log = ThisMachine.Log(() => Assert.True(modem.SetWifiInfo("Depot7", "new-phrase")), modem);
            Assert.DoesNotContain("new-phrase", log);
            Assert.True(modem.SetWifiState("Disable"));

            var info = _manager.getModemInfo();
            Assert.Equal(new[] { "Depot7", "new-phrase" }, new[] { info.WifiSsid, info.WifiPassword });
            Assert.Equal("0", ModemInfo.WifiState);
        }

        /// <summary>
        /// BtHub answers AT&amp;F by reloading bt-hub.txt, so an APN set before the factory default
        /// gives way to the file's "broadband".
        /// </summary>
        [Fact]
        public void FactoryDefaultRestoresTheHubsSettings()
        {
            var modem = Connected();
            _manager.setupApn("iot.example", "fielduser", "secret");

            Assert.True(modem.IssueFactoryDefault());

            Assert.Equal("broadband", _manager.getModemInfo().Apn);
        }

        /// <summary>
        /// BtHub answers ERROR to a whole line as soon as it meets a command it doesn't know, and
        /// it then keeps none of that line's writes. ConfirmConnection afterwards shows that the
        /// bootstrap left the connection open.
        /// </summary>
        [Fact]
        public void BootstrapDeviceSendsEveryCommand()
        {
            var modem = Connected();
            _manager.getModemInfo();

            Assert.True(modem.BootstrapDevice());
            Assert.True(modem.ConfirmConnection());
        }

        /// <summary>
        /// BtHub accepts "+BFWUPS=3" only while its +BFTPE value is "1", so AcceptFtpFile gets
        /// ERROR until SwitchFtpOn has turned FTP on.
        /// </summary>
        [Fact]
        public void FtpFileIsAcceptedOnlyWithFtpOn()
        {
            var modem = Connected();

            Assert.Contains("ERROR", modem.AcceptFtpFile());
            Assert.True(modem.SwitchFtpOn(true));

            Assert.True(modem.CheckFtpStatus(true));
            Assert.Contains("OK", modem.AcceptFtpFile());
        }

        /// <summary>
        /// BtHub replies OK to "+BRESET=0" and then leaves Serve, which disposes the client, so the
        /// modem afterwards finds the connection gone.
        /// </summary>
        [Fact]
        public void RebootResetsAndTheHubClosesTheConnection()
        {
            var modem = Connected();

            Assert.True(_manager.reboot(true));

            Assert.False(modem.ConfirmConnection());
        }

        /// <summary>
        /// LogResponse writes through Console, so both writers are swapped for StringWriters and
        /// restored in finally. This keeps later output going to the real console even if a call
        /// throws.
        /// </summary>
        [Fact]
        public void LogResponseWritesToStandardOutputAndErrorsToStandardError()
        {
            var output = new StringWriter();
            var error = new StringWriter();
            var (oldOut, oldError) = (Console.Out, Console.Error);
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                SlingshotManager.LogResponse("plain line");
                SlingshotManager.LogResponse("error line", true);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }

            Assert.Equal("plain line" + Environment.NewLine, output.ToString());
            Assert.Equal("error line" + Environment.NewLine, error.ToString());
        }
    }
}
