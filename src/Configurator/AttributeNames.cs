/*
 * Holds lookup tables that map a code to a "code:label" string for modem mode, band and roaming
 * settings. Each setting has one table per vendor, and the Modes, Bands and Roam tables select
 * between them by the keys "BT" and "Sierra". Static field initializers run in the order they are
 * written, so each vendor table must stay above the table that refers to it, or that entry would
 * be null. SierraBands is the only table changed at run time, and only through
 * PopulateSierraBands.
 */
using System.Collections.Generic;

namespace Mivatix.Slingshot.Configurator
{
    public static class AttributeNames
    {
        /// <summary>
        /// Throws on a null argument. Clearing drops the three built-in Sierra entries.
        /// Bands["Sierra"] refers to this same object rather than a copy, so the reloaded entries
        /// show through Bands as well.
        /// </summary>
        public static void PopulateSierraBands(string bandValues1, string bandValues2)
        {
            var options1 = bandValues1.Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);
            var options2 = bandValues2.Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);

            SierraBands.Clear();

            AddInfoToSierraBands(options1);
            AddInfoToSierraBands(options2);
        }

        /// <summary>
        /// Parses entries such as "02,UMTS" into key "02" and value "02:UMTS". Entries of "NOTSET",
        /// or with more or fewer than one comma, are skipped.
        /// </summary>
        private static void AddInfoToSierraBands(IEnumerable<string> bandData)
        {
            foreach (string s in bandData)
            {
                if (s.Trim() == "NOTSET")
                {
                    continue;
                }

                string[] items = s.Trim().Split(',');

                if (items.Length != 2)
                {
                    continue;
                }

                try
                {
                    // Dictionary.Add throws on a repeated key, and the catch swallows that, so the
                    // first entry for a code wins.
                    SierraBands.Add(items[0].Trim(), items[0].Trim() + ":" + items[1].Trim());
                }
                catch
                {
                }
            }
        }

        public static Dictionary<string, string> BtModes = new Dictionary<string, string>
        {
            {"0", "0:Automatic"},
            {"1", "1:UMTS 3G only"},
            {"2", "2:GSM 2G only"},
            {"3", "3:UMTS 3G preferred"},
            {"4", "4:GSM 2G preferred"},
        };

        public static Dictionary<string, string> SierraModes = new Dictionary<string, string>
        {
            {"0", "0:Automatic"},
            {"1", "1:UMTS 3G only"},
            {"2", "2:GSM 2G only"},
            {"3", "3:UMTS 3G preferred"},
            {"4", "4:GSM 2G preferred"},
        };

        /// <summary>
        /// Outer key is the vendor and the value is that vendor's code table.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Modes = new Dictionary<string, Dictionary<string, string>>
        {
            {"BT", BtModes},
            {"Sierra", SierraModes}
        };

        public static Dictionary<string, string> BtBands = new Dictionary<string, string>
        {
            {"1", "1:Europe/World"},
            {"2", "2:North America"},
            {"3", "3:Australia"},
            {"4", "4:Japan"},
        };

        public static Dictionary<string, string> SierraBands = new Dictionary<string, string>
        {
            {"00", "00:All Bands"},
            {"09", "09:LTE ALL"},
            {"0A", "0A:CDMA ALL"},
        };

        /// <summary>
        /// Holds a reference to SierraBands, so the entries loaded by PopulateSierraBands appear
        /// here too.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Bands = new Dictionary<string, Dictionary<string, string>>
        {
            {"BT", BtBands},
            {"Sierra", SierraBands}
        };

        public static Dictionary<string, string> BtRoam = new Dictionary<string, string>
        {
            {"0", "0:Roaming disabled"},
            {"1", "1:Roaming enabled"},
        };

        public static Dictionary<string, string> SierraRoam = new Dictionary<string, string>
        {
            {"0", "0:Roaming disabled"},
            {"1", "1:Roaming enabled"},
        };

        public static Dictionary<string, Dictionary<string, string>> Roam = new Dictionary<string, Dictionary<string, string>>
        {
            {"BT", BtRoam},
            {"Sierra", SierraRoam}
        };
    }
}
