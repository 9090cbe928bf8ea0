/*
 * Checks BitmapResizer and ZoomAnimatedEffect outside any form. Pictures of known sizes, a text
 * file and an ARGB PNG are written to a fresh folder, and the resulting thumbnails and downsized
 * copies are measured. The zoom runs on a bare Control, whose width is recorded on each Resize.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Snap2Face;
using Xunit;

namespace Snap2Face.Tests
{
    public class ImagingTests
    {
        [Fact]
        public void ThumbnailsAndDownsizingFollowTheResizerRules()
        {
            string dir = Helpers.NewDir();
            string wide = Path.Combine(dir, "wide.jpg"), tall = Path.Combine(dir, "tall.jpg");
            string small = Path.Combine(dir, "small.jpg"), text = Path.Combine(dir, "text.jpg");
            string gray = Path.Combine(dir, "gray.png");
            Helpers.Jpeg(wide, 1600, 1000, Color.Red);
            Helpers.Jpeg(tall, 900, 1800, Color.Red);
            Helpers.Jpeg(small, 700, 500, Color.Red);
            File.WriteAllText(text, "no picture");
            // An 800x800 32-bit ARGB PNG, which the resizer must turn down.
            new Bitmap(800, 800, PixelFormat.Format32bppArgb).Save(gray, ImageFormat.Png);

            // The thumbnail comes out at exactly 64x48 though the source is 16:10, and a file that
            // is no picture gives null.
            Assert.Equal(new Size(64, 48), BitmapResizer.CreateThumbnail(wide, new Size(64, 48)).Size);
            Assert.Null(BitmapResizer.CreateThumbnail(text, new Size(64, 48)));

            // The aspect is kept within 604x604: 1000 x 604/1600 = 377.5 gives 377, and 900 x
            // 604/1800 = 302.
            Assert.Equal(new Size(604, 377), Image.FromFile(BitmapResizer.ResizeBitmap(wide, new Size(604, 604)).FullName).Size);
            Assert.Equal(new Size(302, 604), Image.FromFile(BitmapResizer.ResizeBitmap(tall, new Size(604, 604)).FullName).Size);
            // No copy comes back for 700x500, the text file or the ARGB PNG.
            Assert.Null(BitmapResizer.ResizeBitmap(small, new Size(604, 604)));
            Assert.Null(BitmapResizer.ResizeBitmap(text, new Size(604, 604)));
            Assert.Null(BitmapResizer.ResizeBitmap(gray, new Size(604, 604)));
            // Opening wide.jpg without sharing succeeds only if the resizer left no handle on it.
            using (new FileStream(wide, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void ZoomFollowsEachCurveAboutTheCentreAndSignalsTheEnd()
        {
            // Widths after each of three steps from 0 to 100; every curve ends at 100.
            var curves = new Dictionary<AnimatedMotions, int[]> {
                { AnimatedMotions.AcceleratedMotion, new[] { 7, 35, 100 } },
                { AnimatedMotions.DeceleratedMotion, new[] { 64, 92, 100 } },
                { AnimatedMotions.UniformMotion, new[] { 33, 66, 100 } } };
            foreach (var curve in curves)
            {
                Control c = new Control();
                // Starting at size 0 at (100,100), a centred zoom to 100 must end at (50,50).
                c.Bounds = new Rectangle(100, 100, 0, 0);
                List<int> widths = new List<int>();
                c.Resize += delegate { widths.Add(c.Width); };
                bool ended = false;
                ZoomAnimatedEffect zoom = new ZoomAnimatedEffect();
                zoom.Interval = 10;
                // The end is signalled through StateChangedEvent, after which Stopped must be
                // true.
                zoom.StateChangedEvent += delegate { ended = true; };
                zoom.Zoom(c, 0, 100, 0, 100, 3, curve.Key);
                Helpers.Pump(() => ended);
                Assert.Equal(curve.Value, widths);
                Assert.Equal(new Point(50, 50), c.Location);
                Assert.True(zoom.Stopped);
            }
        }
    }
}
