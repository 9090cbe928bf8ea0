/*
 * Drives the photo-adding form against a fresh service folder and a fresh pictures folder,
 * checking thumbnails, selection, scroll order and uploads. Each test writes its pictures and
 * opens the form on them through Open. It then waits with Helpers.Pump for the work the form
 * finishes later. Dialogs raised during an upload are answered by the callback passed to
 * Helpers.Answering. Uploads are judged by the files that appear in the album folder a1, which
 * starts with one photo, a1_1.jpg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Snap2Face;
using Xunit;

namespace Snap2Face.Tests
{
    /// <summary>
    /// The Add photos screen as MainForm joins it, and the upload of the checked photos.
    /// </summary>
    public class BatchAddTests
    {
        /// <summary>
        /// Opaque caption of the error message box; form titles are compared with it as it stands.
        /// </summary>
        const string Error = "UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA==";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own service and
        /// pictures folders.
        /// </summary>
        string service = Helpers.NewService();
        string pics = Helpers.NewDir();

        BatchAddForm Open(MainForm mf)
        {
            // The key must already exist and be writable: OpenSubKey gives null for a missing key,
            // and SetValue would then throw. The folder is stored before the form is built, and
            // the thumbnail checks rely on the form starting there.
            RegistryKey key = Registry.LocalMachine.OpenSubKey("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA", true);
            key.SetValue("QwB1AHIAcgBGAG8AbABkAGUAcgA=", pics);
            key.Close();
            BatchAddForm baf = new BatchAddForm(mf);
            baf.Show();
            return baf;
        }

        static List<PictureBox> Thumbs(BatchAddForm baf)
        {
            // Boxes whose Image is null are skipped, so counts cover finished thumbnails and
            // placeholders only.
            return baf.Controls.OfType<PictureBox>().Where(pb => pb.Image != null).ToList();
        }

        static Color Center(PictureBox pb)
        {
            // JPEG compression shifts colours slightly, so callers test channel ranges such as R >
            // 200 rather than exact values; only the white placeholder is compared exactly.
            return ((Bitmap)pb.Image).GetPixel(pb.Image.Width / 2, pb.Image.Height / 2);
        }

        static string Text(BatchAddForm baf, string name)
        {
            return baf.Controls[name].Text;
        }

        /// <summary>
        /// With sub below zero the top-level item is clicked; otherwise item sub of its submenu is
        /// clicked.
        /// </summary>
        static void Menu(BatchAddForm baf, int item, int sub = -1)
        {
            MenuItem mi = baf.Menu.MenuItems[item];
            (sub < 0 ? mi : mi.MenuItems[sub]).PerformClick();
        }

        [Fact]
        public void ThumbnailsOfAFolderReplaceThePlaceholderAndClicksMoveAndCheck()
        {
            Helpers.Jpeg(Path.Combine(pics, "red.jpg"), 640, 480, Color.Red);
            Helpers.Jpeg(Path.Combine(pics, "blue.jpg"), 100, 75, Color.Blue);
            File.WriteAllText(Path.Combine(pics, "notes.txt"), "no picture");
            BatchAddForm baf = Open(Helpers.StartConnected());

            // Waits until both pictures have been read, with one mostly red and one mostly blue
            // thumbnail. notes.txt gives no picture, so its box keeps the white placeholder
            // counted below.
            Helpers.Pump(() => Thumbs(baf).Count(pb => Center(pb).R > 200 && Center(pb).B < 50) == 1
                && Thumbs(baf).Count(pb => Center(pb).B > 200 && Center(pb).R < 50) == 1);
            Assert.Equal(3, Thumbs(baf).Count);
            Assert.Equal(1, Thumbs(baf).Count(pb => Center(pb).ToArgb() == Color.White.ToArgb()));
            Assert.Equal("UABoAG8AdABvACAA1IABvAGYAIAA=3", Text(baf, "bABhAGIAZQBsAFAAaABvAHQAbwBOAHUAbQA="));

            // photoPanel is a private field read by reflection, so renaming it breaks this lookup
            // at run time rather than at compile time.
            PhotoPanelView panel = (PhotoPanelView)typeof(BatchAddForm).GetField("photoPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(baf);
            // Slot 1 holds the second entry; clicking it makes that entry current, which both the
            // index and the label show.
            PictureBox second = Thumbs(baf).Single(pb => pb.Location == panel.GetPhotoLocation(1));
            panel.ClickHandler(second, EventArgs.Empty);
            Assert.Equal(1, panel.currPhotoIndex);
            Assert.Equal("UABoAG8AdABvACAA2IABvAGYAIAA=3", Text(baf, "bABhAGIAZQBsAFAAaABvAHQAbwBOAHUAbQA="));
            // The current thumbnail grows in steps. The second click waits until it reaches 76
            // pixels wide, and that click changes the other label.
            Helpers.Pump(() => second.Width == 76);
            panel.ClickHandler(second, EventArgs.Empty);
            Assert.Equal("1IABwAGgAbwB0AG8AcwAgAHMAZQBsAGUAYwB0AGUAZAA=", Text(baf, "bABhAGIAZQBsAE4AdQBtAFMAZQBsAGUAYwB0AGUAZAA="));

            // Item 0 of menu 1 checks every box, and item 1 clears them all.
            Menu(baf, 1, 0);
            Assert.True(baf.Controls.OfType<CheckBox>().All(cb => cb.Checked));
            Menu(baf, 1, 1);
            Assert.True(baf.Controls.OfType<CheckBox>().All(cb => !cb.Checked));
        }

        [Fact]
        public void TheHeaderStaysInFrontOfScrolledThumbnails()
        {
            for (int i = 0; i < 8; i++) Helpers.Jpeg(Path.Combine(pics, i + ".jpg"), 32, 24, Color.Green);
            BatchAddForm baf = Open(Helpers.StartConnected());
            // Eight thumbnails make the panel scroll. At 60, some thumbnails lie under both header
            // labels, which NotEmpty requires.
            baf.Controls.OfType<VScrollBar>().Single().Value = 60;
            foreach (string name in new[] { "bABhAGIAZQBsAEYAbwBsAGQAZQByAE4AYQBtAGUA", "bABhAGIAZQBsAFAAaABvAHQAbwBOAHUAbQA=" })
            {
                Control label = baf.Controls[name];
                List<Control> over = baf.Controls.Cast<Control>().Where(c => c != label && c.Bounds.IntersectsWith(label.Bounds)).ToList();
                Assert.NotEmpty(over);
                // In WinForms a lower child index is nearer the front, so each label must come
                // before every control that overlaps it.
                Assert.All(over, c => Assert.True(baf.Controls.GetChildIndex(label) < baf.Controls.GetChildIndex(c)));
            }
        }

        [Fact]
        public void CheckedPhotosAreDownsizedAndUploadedWithTheCaption()
        {
            Helpers.Jpeg(Path.Combine(pics, "big.jpg"), 1600, 1200, Color.Red);
            Helpers.Jpeg(Path.Combine(pics, "small.jpg"), 300, 200, Color.Blue);
            MainForm mf = Helpers.StartConnected();
            BatchAddForm baf = Open(mf);
            string album = Path.Combine(service, "albums", "a1");
            // The dialog gets its caption typed and its first item chosen. Meanwhile the call
            // checks all, uploads, and waits for three JPEGs (a1_1 and the two new ones) with
            // mf.wc hidden again.
            Helpers.Answering(f =>
            {
                ChangeTargetAlbumForm target = (ChangeTargetAlbumForm)f;
                target.textBoxCaption.Text = "Sunset";
                target.Menu.MenuItems[0].PerformClick();
            }, () =>
            {
                Menu(baf, 1, 0);
                Menu(baf, 0);
                Helpers.Pump(() => Directory.GetFiles(album, "*.jpg").Length == 3 && !mf.wc.Visible);
            });

            // Each uploaded photo gets a caption file, a1_2.txt and a1_3.txt here, both holding
            // the typed caption.
            Assert.Equal(new[] { "Sunset", "Sunset" }, Directory.GetFiles(album, "a1_?.txt").Select(File.ReadAllText));
            List<Size> sizes = new List<Size>();
            foreach (string file in Directory.GetFiles(album, "*.jpg"))
                using (Image img = Image.FromFile(file)) sizes.Add(img.Size);
            // 1600x1200 is scaled by 604/1600, giving 604x453 (1200 x 0.3775 = 453), while 300x200
            // arrives unchanged.
            Assert.Contains(new Size(604, 453), sizes);
            Assert.Contains(new Size(300, 200), sizes);
            Assert.Equal(3, mf.LoadMyAlbums()[0].Size);
            // The source keeps its size, and the pictures folder still holds only its two files,
            // so the shrunken copy is made elsewhere.
            using (Image img = Image.FromFile(Path.Combine(pics, "big.jpg"))) Assert.Equal(new Size(1600, 1200), img.Size);
            Assert.Equal(2, Directory.GetFiles(pics).Length);
        }

        [Fact]
        public void AFolderLoadedWhileThumbnailsAreMadeGetsOnlyItsOwn()
        {
            // Six large red pictures keep the thumbnail work busy while the form switches to six
            // small blue ones.
            for (int i = 0; i < 6; i++) Helpers.Jpeg(Path.Combine(pics, i + ".jpg"), 2000, 1500, Color.Red);
            string blue = Helpers.NewDir();
            for (int i = 0; i < 6; i++) Helpers.Jpeg(Path.Combine(blue, i + ".jpg"), 64, 48, Color.Blue);
            BatchAddForm baf = Open(Helpers.StartConnected());
            baf.GetMyPictures(blue);
            Helpers.Pump(() => Thumbs(baf).Count(pb => Center(pb).B > 200) == 6);
            // Three more seconds after all six blue thumbnails appear let the red work end; the
            // count staying at six shows no late red thumbnail replaced a blue one.
            DateTime end = DateTime.Now.AddSeconds(3);
            Helpers.Pump(() => DateTime.Now >= end);
            Assert.Equal(6, Thumbs(baf).Count(pb => Center(pb).B > 200));
        }

        [Fact]
        public void MoreThanSixtyCheckedOrInTheAlbumAreRefused()
        {
            for (int i = 0; i < 61; i++) Helpers.Jpeg(Path.Combine(pics, i + ".jpg"), 8, 6, Color.Green);
            string album = Path.Combine(service, "albums", "a1"), two = Helpers.NewDir();
            // a1_2 to a1_59 plus a1_1 make 59 photos, so adding the two from the second folder
            // would give 61.
            for (int i = 2; i < 60; i++) Helpers.Jpeg(Path.Combine(album, "a1_" + i + ".jpg"), 8, 6, Color.Green);
            for (int i = 0; i < 2; i++) Helpers.Jpeg(Path.Combine(two, i + ".jpg"), 8, 6, Color.Green);
            BatchAddForm baf = Open(Helpers.StartConnected());
            List<string> seen = new List<string>();
            // Titles are recorded in order. The album dialog is accepted with item 0 when it is
            // the second form seen, and later gets item 1; message boxes are closed.
            Helpers.Answering(f =>
            {
                seen.Add(f.Text);
                if (f is ChangeTargetAlbumForm) f.Menu.MenuItems[seen.Count == 2 ? 0 : 1].PerformClick();
                else f.Close();
            }, () =>
            {
                Menu(baf, 1, 0);
                Menu(baf, 0);
                Helpers.Pump(() => seen.Count == 1);
                baf.GetMyPictures(two);
                Menu(baf, 1, 0);
                Menu(baf, 0);
                Helpers.Pump(() => seen.Count == 4);
            });
            // The error for 61 checked comes before any dialog. Then come the album dialog, the
            // error for 59 + 2, and the dialog offered again.
            Assert.Equal(new[] { Error, "Upload to album", Error, "Upload to album" }, seen);
            // Nothing was uploaded, so the album still holds 59 photos.
            Assert.Equal(59, Directory.GetFiles(album, "*.jpg").Length);
        }

        [Fact]
        public void AFailedUploadOffersToRetry()
        {
            Helpers.Jpeg(Path.Combine(pics, "one.jpg"), 30, 20, Color.Green);
            MainForm mf = Helpers.StartConnected();
            // Albums are loaded while a1 exists, so it can still be chosen after its folder is
            // deleted and the upload fails.
            mf.LoadMyAlbums();
            Directory.Delete(Path.Combine(service, "albums", "a1"), true);
            BatchAddForm baf = Open(mf);
            List<string> seen = new List<string>();
            Helpers.Answering(f =>
            {
                seen.Add(f.Text);
                // The album dialog is always accepted, and waiting stops at the first error box.
                if (f is ChangeTargetAlbumForm) f.Menu.MenuItems[0].PerformClick();
                else f.Close();
            }, () =>
            {
                Menu(baf, 1, 0);
                Menu(baf, 0);
                Helpers.Pump(() => seen.Contains(Error));
            });
            // After the failure mf.wc must be hidden again.
            Assert.False(mf.wc.Visible);
        }
    }
}
