/*
 * Tests that starting a connected MainForm creates the registry key in Key and loads the user, two
 * friends and an enabled first menu item.
 */
using Microsoft.Win32;
using Snap2Face;
using Xunit;

namespace Snap2Face.Tests
{
    public class StartTests
    {
        const string Key = "UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA";

        [Fact]
        public void StartCreatesTheKeyConnectsAndGetsTheUserAndFriends()
        {
            Helpers.NewService();
            // Deleting any existing key first lets the NotNull check below prove that starting
            // created it.
            if (Registry.LocalMachine.OpenSubKey(Key) != null) Registry.LocalMachine.DeleteSubKeyTree(Key);
            MainForm mf = Helpers.StartConnected();
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(Key));
            Assert.Equal("Ann", mf.me.FirstName);
            Assert.Same(mf.me, mf.currUser);
            Assert.Equal(new[] { "u2", "u3" }, new[] { mf.friends[0].UserId, mf.friends[1].UserId });
            Assert.True(mf.Menu.MenuItems[0].Enabled);
            mf.Close();
        }
    }
}
