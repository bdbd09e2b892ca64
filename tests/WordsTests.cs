/*
 * Checks how mode, band and roam codes turn into "code:name" text, first through a RavenModem's
 * own ModemData with BT or Sierra tables, then through the static ModemInfo, whose Sierra band
 * names come from strings loaded by AttributeNames.
 */
using Mivatix.Slingshot.Configurator;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // Mode, band and roam in words.
    public class WordsTests
    {
        [Fact]
        public void RavenModemNamesModeBandAndRoamForBtAndSierra()
        {
            var raven = new RavenModem { modemData = new ModemData { Mode = "3", Band = "2", Roam = "1" } };
            Assert.Equal(new[] { "3:UMTS 3G preferred", "2:North America", "1:Roaming enabled" },
                new[] { raven.GetCleanMode(), raven.GetCleanBand(), raven.GetCleanRoam() });

            // Setting isSierra switches tables, so band "09" names LTE ALL here, while empty codes
            // give empty text rather than NA.
            raven.isSierra = true;
            raven.modemData = new ModemData { Mode = "0", Band = "09", Roam = "0" };
            Assert.Equal(new[] { "0:Automatic", "09:LTE ALL", "0:Roaming disabled" },
                new[] { raven.GetCleanMode(), raven.GetCleanBand(), raven.GetCleanRoam() });

            raven.modemData = new ModemData { Mode = "", Band = "", Roam = "" };
            Assert.Equal(new[] { "", "", "" }, new[] { raven.GetCleanMode(), raven.GetCleanBand(), raven.GetCleanRoam() });
        }

        [Fact]
        public void ModemInfoNamesSierraBandsFromTheHubsListAndUnknownCodesAsNa()
        {
            ModemInfo.ClearInformation();
            ModemInfo.Model = "GX440";
            // Entries are semicolon-separated code,name pairs, and ones without a comma, NOTSET
            // and bad, do not stop the load; band 9 then matches the listed 09, while the unlisted
            // 0A and mode 7 give NA.
            AttributeNames.PopulateSierraBands("00,All Bands;09,LTE ALL;", "1F,LTE B4;NOTSET;bad");

            ModemInfo.Band = "9";
            Assert.Equal("09:LTE ALL", ModemInfo.GetCleanBand());
            ModemInfo.Band = "1F";
            Assert.Equal("1F:LTE B4", ModemInfo.GetCleanBand());
            ModemInfo.Band = "0A";
            Assert.Equal("NA", ModemInfo.GetCleanBand());
            ModemInfo.Mode = "7";
            Assert.Equal("NA", ModemInfo.GetCleanMode());

            // Switching the model to a BT unit selects the BT tables, where band 4 is Japan.
            ModemInfo.Model = "BT-5830V2";
            ModemInfo.Band = "4";
            ModemInfo.Roam = "0";
            Assert.Equal(new[] { "4:Japan", "0:Roaming disabled" }, new[] { ModemInfo.GetCleanBand(), ModemInfo.GetCleanRoam() });
        }
    }
}
