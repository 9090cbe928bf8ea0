using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Snap2Face;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snap2Face.Tests
{
    static class Helpers
    {
        /// <summary>
        /// A new stand-in service folder: user u1 (Ann Smith) signs in, with friends u2, u3 and
        /// the unknown u9, and album a1 holding one photo; FACEBOOK_DIR points at it.
        /// </summary>
        public static string NewService()
        {
            string dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "session"), "u1\n");
            File.WriteAllLines(Path.Combine(dir, "users"), new[] { "u1|Ann|Smith", "u2|Bob|Jones", "u3|Cid|Lee" });
            File.WriteAllLines(Path.Combine(dir, "friends"), new[] { "u2", "u9", "u3" });
            File.WriteAllLines(Path.Combine(dir, "permissions"), new[] { "photo_upload" });
            File.WriteAllLines(Path.Combine(dir, "notifications"), new[] { "Bob poked you" });
            string album = Path.Combine(dir, "albums", "a1");
            Directory.CreateDirectory(album);
            File.WriteAllText(Path.Combine(album, "album"), "u1|Holiday");
            Jpeg(Path.Combine(album, "a1_1.jpg"), 80, 60, Color.Red);
            Environment.SetEnvironmentVariable("FACEBOOK_DIR", dir);
            return dir;
        }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Jpeg(string path, int w, int h, Color c)
        {
            using (Bitmap bm = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bm)) g.Clear(c);
                bm.Save(path, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// Pumps the UI thread's messages until done holds, for 20 s at most.
        /// </summary>
        public static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Runs call; each modal form that opens meanwhile (a dialog or a message box) is handed to
        /// answer, which closes it.
        /// </summary>
        public static void Answering(Action<Form> answer, Action call)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form f in new List<Form>(OpenModals())) answer(f);
            };
            timer.Start();
            try { call(); }
            finally { timer.Stop(); }
        }

        static IEnumerable<Form> OpenModals()
        {
            foreach (Form f in Application.OpenForms)
                if (f.Modal && f.Visible) yield return f;
        }

        /// <summary>
        /// The program's start: MainForm shown and connected, with its album cache in a new folder.
        /// </summary>
        public static MainForm StartConnected()
        {
            MainForm mf = new MainForm();
            mf.ownerDir = NewDir();
            mf.Show();
            Pump(() => mf.friends != null);
            return mf;
        }
    }
}
