/*
 * Runs the configurator's update decisions against a local ConfigServer and BtHub that serve from
 * data files, and against hand-made FieldHubs listings. Modem answers from the static ModemInfo
 * fields at the time of each call, so each test sets Model, Firmware, Script or the file paths
 * just before asserting. The constructor clears that state because xUnit builds a new instance for
 * each test, and Dispose stops both listeners even in tests that never start them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.Stubs;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // The update list from the config server stand-in, and the decisions on it.
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Expected paths of the firmware and script files named by the listing, relative to the
        /// working directory.
        /// </summary>
        private const string FirmwareFile = "Firmware\\field_hub\\abt_4ravn3_bt6k.upd";
        private const string ScriptFile = "Scripts\\field_hub\\BT5830-ATT-Script-R10-01152017.upd";

        private readonly ConfigServer _server = new ConfigServer("127.0.0.1", 17680, Stand.DataFile("config-server"));
        private readonly BtHub _hub = new BtHub("127.0.0.1", 6070, "", Stand.DataFile("bt-hub.txt"));

        public UpdateTests()
        {
            ModemInfo.ClearInformation();
        }

        public void Dispose()
        {
            _server.Stop();
            _hub.Stop();
        }

        private static FieldHubs Listing(FieldHubInfo fieldHub)
        {
            return new FieldHubs { FHs = new List<FieldHubInfo> { fieldHub }, Bases = new List<FieldHubInfo>(), ErrorMessage = "" };
        }

        private static Modem ModemFor(string model, FieldHubs fieldHubs)
        {
            // Model is set before the Modem is built, and later tests change it afterwards to show
            // the checks follow the new value.
            ModemInfo.Model = model;
            return new Modem(fieldHubs, new SocketInfo { Ip = "127.0.0.1", Port = "6070" });
        }

        [Fact]
        public void ConnectDownloadsTheListAndItsFilesAndFallsBackToTheSavedList()
        {
            // File.Delete ignores missing files, so this clears leftovers from earlier runs,
            // including the saved list data.json.
            foreach (var file in new[] { FirmwareFile, ScriptFile, "data.json" })
                File.Delete(file);
            _server.Start();
            _hub.Start();
            var manager = new SlingshotManager();
            manager.Connect("127.0.0.1");
            manager.getModemInfo();
            var modem = manager._modem;

            ModemInfo.FirmwareFile = modem.GetAppFirmwareVersion();
            ModemInfo.ScriptFile = modem.GetAppScriptVersion();

            Assert.Equal(FirmwareFile, ModemInfo.FirmwareFile);
            Assert.Equal(ScriptFile, ModemInfo.ScriptFile);
            Assert.True(modem.IsValidModem());
            Assert.True(modem.NeedsFirmwareUpdate());
            Assert.True(modem.NeedsScriptUpdate());
            manager.closeConnection();

            // With the server stopped, the second Connect has only the list saved by the first
            // one, and BT-7830 still validates.
            _server.Stop();
            var offline = new SlingshotManager();
            offline.Connect("127.0.0.1");
            offline.closeConnection();

            ModemInfo.Model = "BT-7830";
            Assert.True(offline._modem.IsValidModem());
        }

        [Fact]
        public void FirmwareIsUpdatedOnlyFromAnOlderOrUnreadableVersion()
        {
            var modem = ModemFor("BT-5830V2", new FieldHubs());
            ModemInfo.FirmwareFile = FirmwareFile;

            // A hub build older than the 4ravn3 named in the file path needs an update and the
            // same build does not, while a file name with no readable version asks for one again.
            ModemInfo.Firmware = "4ravn2 build 1018";
            Assert.True(modem.NeedsFirmwareUpdate());
            ModemInfo.Firmware = "4ravn3 build 1018";
            Assert.False(modem.NeedsFirmwareUpdate());
            ModemInfo.FirmwareFile = "Firmware\\field_hub\\firmware.upd";
            Assert.True(modem.NeedsFirmwareUpdate());
        }

        [Fact]
        public void ScriptIsUpdatedUnlessTheHubHasTheListedOrACompatibleVersion()
        {
            var modem = ModemFor("BT-5830V2", Listing(new FieldHubInfo
            {
                Model = "BT-5830V2", ScriptVersion = "BT5830-ATT-Script-R10-01152017",
                ValidScriptVersions = new[] { "BT5830-ATT-Script-R9-07202016" }
            }));

            // An empty script needs an update and bootstrap does not; the listed R10 version
            // matches regardless of case and trailing text, R9 is accepted through
            // ValidScriptVersions, and the older R8 is not.
            ModemInfo.Script = "";
            Assert.True(modem.NeedsScriptUpdate());
            ModemInfo.Script = "bootstrap";
            Assert.False(modem.NeedsScriptUpdate());
            ModemInfo.Script = "bt5830-att-script-r10-01152017 rev 2";
            Assert.False(modem.NeedsScriptUpdate());
            ModemInfo.Script = "bt5830-att-script-r9-07202016";
            Assert.False(modem.NeedsScriptUpdate());
            ModemInfo.Script = "BT5830-ATT-Script-R8-01012015";
            Assert.True(modem.NeedsScriptUpdate());
        }

        [Fact]
        public void ModelsAreCheckedAgainstTheBuiltInAndListedModels()
        {
            var modem = ModemFor("BT-6800 ATT", Listing(new FieldHubInfo { Model = "bt-7830", Wifi = true }));

            // BT-6800 ATT is valid and a base station without being listed; the listed bt-7830
            // matches BT-7830 regardless of case and is flagged Wifi, while the unknown BT-9999 is
            // rejected.
            Assert.True(modem.IsValidModem());
            Assert.True(modem.IsBaseStationModem());
            Assert.False(modem.IsWifiModem());
            ModemInfo.Model = "BT-7830";
            Assert.True(modem.IsWifiModem());
            ModemInfo.Model = "BT-9999";
            Assert.False(modem.IsValidModem());
            // The type is read from the model string alone: a bare 5600 is a field hub and
            // BT-5600V2 a base station.
            Assert.Equal("FieldHub", modem.GetModemTypeFromModel("5600"));
            Assert.Equal("BaseStation", modem.GetModemTypeFromModel("BT-5600V2"));
        }
    }
}
