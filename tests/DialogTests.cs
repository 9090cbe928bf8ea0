/*
 * Builds three dialogs directly and works their menus as a caller would, reading DialogResult,
 * GetResult or the registry. The contact chooser is fed through a contacts file named by
 * OUTLOOK_DIR. The background setter reports through message boxes raised during its constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Facebook.Entity;
using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;
using Snap2Face;
using Xunit;

namespace Snap2Face.Tests
{
    /// <summary>
    /// The three dialogs that nothing in the program opens, driven as a caller would.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Opaque subkey name under HKEY_CURRENT_USER; the background tests create or delete it to
        /// pick the outcome.
        /// </summary>
        const string HomeKey = "QwBvAG4AdAByAG8AbABQAGEAbgBlAGwAXABIAG8AbQBlAA==";

        static InboxMessage Message()
        {
            InboxMessage im = new InboxMessage();
            // The sender is long enough that the viewer must shorten it.
            im.cim.from = "Bartholomew Maximilian Featherstonehaugh-Worthington";
            im.cim.to = "Ann";
            im.cim.when = "Monday";
            im.subject = "Trip";
            im.messageBody = "See you there";
            // Two earlier messages of the thread, which the viewer shows too.
            im.pims.Add(new PrevInboxMessage { senderNameTime = "Ann, Sunday", messageBody = "Coming?" });
            im.pims.Add(new PrevInboxMessage { senderNameTime = "Bob, Saturday", messageBody = "Hello" });
            return im;
        }

        [Fact]
        public void MessageViewerShowsTheMessageAndItsThreadAndClosesWithEachChoice()
        {
            MessageViewer mv = new MessageViewer(Message());
            string[] texts = mv.Controls.Cast<Control>().Select(c => c.Text).ToArray();
            foreach (string t in new[] { "Ann", "Monday", "Trip", "See you there", "Ann, Sunday", "Coming?", "Bob, Saturday", "Hello" })
                Assert.Contains(t, texts);
            // The shortened sender ends in ... and is shorter than the full name.
            string sender = texts.Single(t => t.StartsWith("Bartholomew"));
            Assert.EndsWith("...", sender);
            Assert.True(sender.Length < Message().cim.from.Length);

            // Item 0 gives OK. On a fresh viewer, submenu items 0 and 1 then set Yes and No in
            // turn.
            mv.Menu.MenuItems[0].PerformClick();
            Assert.Equal(DialogResult.OK, mv.DialogResult);
            mv = new MessageViewer(Message());
            mv.Menu.MenuItems[1].MenuItems[0].PerformClick();
            Assert.Equal(DialogResult.Yes, mv.DialogResult);
            mv.Menu.MenuItems[1].MenuItems[1].PerformClick();
            Assert.Equal(DialogResult.No, mv.DialogResult);
        }

        static ManualSyncForm SyncForm(params string[] contacts)
        {
            string dir = Helpers.NewDir();
            File.WriteAllLines(Path.Combine(dir, "contacts"), contacts);
            // OUTLOOK_DIR must be set before OutlookSession is built, because its constructor
            // reads the file at once. With no arguments the file is empty, so there are no
            // contacts.
            Environment.SetEnvironmentVariable("OUTLOOK_DIR", dir);
            return new ManualSyncForm(new User { FirstName = "Bob", LastName = "Jones" }, new OutlookSession());
        }

        [Fact]
        public void ManualSyncListsTheContactsAndGivesTheChosenOne()
        {
            ManualSyncForm msf = SyncForm("Ann|Smith", "Rob|Jones");
            ComboBox combo = msf.Controls.OfType<ComboBox>().Single();
            Assert.Contains(msf.Controls.Cast<Control>(), c => c.Text.Contains("Bob") && c.Text.Contains("Jones"));
            // Each entry joins first and last name with the same separator. The first contact
            // starts selected, so GetResult gives 0.
            Assert.Equal(new[] { "AnnIAA=Smith", "RobIAA=Jones" }, combo.Items.Cast<string>());
            Assert.Equal(0, msf.GetResult());
            combo.SelectedIndex = 1;
            Assert.Equal(1, msf.GetResult());
            msf.Menu.MenuItems[0].PerformClick();
            Assert.Equal(DialogResult.OK, msf.DialogResult);
            msf = SyncForm("Ann|Smith");
            msf.Menu.MenuItems[1].PerformClick();
            Assert.Equal(DialogResult.Cancel, msf.DialogResult);
        }

        [Fact]
        public void ManualSyncWithNoContactsChoosesNothing()
        {
            // No contacts means no selection, reported as -1.
            Assert.Equal(-1, SyncForm().GetResult());
        }

        static string[] SetBackground(string path)
        {
            string[] seen = new string[0];
            // The constructor alone is the call. Each modal box it raises has its title recorded
            // and is closed, so the constructor can return.
            Helpers.Answering(f => { seen = seen.Concat(new[] { f.Text }).ToArray(); f.Close(); }, () => new HomeScreenBgd(path));
            return seen;
        }

        [Fact]
        public void HomeScreenBackgroundIsWrittenIntoTheDevicesKey()
        {
            Registry.CurrentUser.CreateSubKey(HomeKey).Close();
            // With the key present, one box with this opaque caption appears and the path is
            // written.
            Assert.Equal(new[] { "UwBuAGEAcAAyAEYAYQBjAGUAIABbAFMAdQBjAGMAZQBzAHMAXQA=" }, SetBackground("/photos/home.jpg"));
            Assert.Equal("/photos/home.jpg", Registry.CurrentUser.OpenSubKey(HomeKey).GetValue(""));
        }

        [Fact]
        public void HomeScreenBackgroundWithoutTheKeyShowsTheError()
        {
            // The key is removed first. A different caption is then expected, and the key must not
            // be recreated.
            if (Registry.CurrentUser.OpenSubKey(HomeKey) != null) Registry.CurrentUser.DeleteSubKeyTree(HomeKey);
            Assert.Equal(new[] { "UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA==" }, SetBackground("/photos/home.jpg"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(HomeKey));
        }
    }
}
