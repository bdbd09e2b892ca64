/*
 * Checks how Slingshot.Start probes the DefaultSockets addresses set in ThisMachine, by counting
 * calls to its updateList and failedList callbacks.
 */
using Mivatix.Slingshot.Stubs;
using Xunit;

namespace Mivatix.Slingshot.Tests
{
    // Slingshot.Start probes the addresses of the DefaultSockets setting, here 127.0.0.1.
    public class SlingshotTests
    {
        [Fact]
        public void StartFindsTheListeningHubAndListsItOnce()
        {
            // An empty password makes BtHub send OK straight after its welcome, with no Password
            // prompt.
            var hub = new BtHub("127.0.0.1", 6070, "", Stand.DataFile("bt-hub.txt"));
            hub.Start();
            try
            {
                var slingshot = new Slingshot();
                var updates = 0;
                slingshot.updateList = () => updates++;

                // Start runs twice: updateList is called on each run, yet the hub is listed only
                // once.
                slingshot.Start();
                slingshot.Start();

                Assert.Equal(2, updates);
                Assert.Equal("127.0.0.1", Assert.Single(slingshot.modems).SocketIp);
            }
            finally
            {
                hub.Stop();
            }
        }

        [Fact]
        public void StartWithNothingListeningReportsTheFailure()
        {
            var slingshot = new Slingshot();
            var failures = 0;
            slingshot.failedList = () => failures++;

            slingshot.Start();

            // With nothing listening, failedList is called once for the whole run and the list
            // stays empty.
            Assert.Equal(1, failures);
            Assert.Empty(slingshot.modems);
        }
    }
}
