/*
 * Calls the static parsing helpers of Modem, the static cleaning members of ModemInfo and
 * MsciEncryption directly, with no hub involved.
 */
using Mivatix.Slingshot.Configurator;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // The rules that read a BT hub's replies and clean the values in ModemInfo.
    public class ParsingTests
    {
        [Fact]
        public void BtRepliesAreReadByKeyAndFieldCount()
        {
            bool found;
            var reply = new[] { "+BCFGV: Script: R9", "OK" };
            // The key matches regardless of case, so "+bcfgv" finds "+BCFGV", and the value is
            // what follows "+BCFGV: "; an absent key gives "" with found false.
            Assert.Equal("Script: R9", Modem.GetItemFromResponse(reply, "+bcfgv", out found));
            Assert.True(found);
            Assert.Equal("", Modem.GetItemFromResponse(reply, "MODEL", out found));
            Assert.False(found);

            Assert.Equal("user", Modem.GetItemFromNac("1,*99#,\"user\",\"pass\"", "username"));
            // The comma inside "user,x" makes five comma-separated parts instead of four, and the
            // password then comes back empty rather than shifted.
            Assert.Equal("", Modem.GetItemFromNac("1,*99#,\"user,x\",\"pass\"", "password"));
            Assert.Equal("", Modem.GetItemFromWifiInfo("\"ssid\",3", "ssid"));

            const string inits = "'!ENTERCND=\"A710\";!CUSTOM=\"PRLREGION\",11;!SELRAT=x;^SYSCONFIG=16,3,1'";
            // Only band has a value here, "11" from the PRLREGION entry; mode and roam come back
            // empty for this string.
            Assert.Equal("11", Modem.GetItemsFromModeBandRegion(inits, "band"));
            Assert.Equal("", Modem.GetItemsFromModeBandRegion(inits, "mode"));
            Assert.Equal("", Modem.GetItemsFromModeBandRegion(inits, "roam"));
        }

        [Fact]
        public void ModemInfoCleansWhatTheHubReports()
        {
            // ModemInfo's members are static and shared with other tests, so they are cleared
            // first.
            ModemInfo.ClearInformation();
            ModemInfo.Baud = "57600,8N1";
            ModemInfo.SimId = "8901-4103-2111-1851-0720-99";
            ModemInfo.Phone = "15551234567";
            ModemInfo.Model = "BT-5600V2 Verizon";

            Assert.Equal("57600", ModemInfo.Baud);
            // The dashes are dropped and the 22 digits are cut to their first 20, ending at
            // "0720".
            Assert.Equal("89014103211118510720", ModemInfo.SimId);
            Assert.Equal("5551234567", ModemInfo.GetCleanPhone());
            // The ESN splits into two hex digits and six: A1 is 161 and B2C3D4 is 11715540, giving
            // "161" + "11715540". For 80000001, 80 is 128 and 000001 is 1, which is padded to
            // eight digits, giving "12800000001".
            Assert.Equal("16111715540", ModemInfo.ConvertEsnToInt("A1B2C3D4"));
            Assert.Equal("12800000001", ModemInfo.ConvertEsnToInt("80000001"));
            Assert.Equal("BT-5600V2", ModemInfo.GetCleanModel());
            Assert.False(ModemInfo.ApnAble);
            ModemInfo.Model = "ES440";
            Assert.True(ModemInfo.ApnAble);
        }

        // The password that a bootstrap writes to an MSCI hub is encrypted.
        [Fact]
        public void AnMsciValueDecryptsToWhatWasEncryptedAndPassesItsHashCheck()
        {
            string value = null;

            // Log captures the console during the round trip, and the decrypt is expected to write
            // a line containing "matches" for its hash check.
            var log = ThisMachine.Log(() =>
                value = MsciEncryption.AesMd5Decrypt("pass", MsciEncryption.AesMd5Encrypt("pass", "hub-passphrase")));

            Assert.Equal("hub-passphrase", value);
            Assert.Contains("matches", log);
        }
    }
}
