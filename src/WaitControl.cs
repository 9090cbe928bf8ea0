/*
 * Label-based notice that stays hidden until Show gives it text. Show also raises it above its
 * sibling controls and repaints it at once, so the text appears even while the UI thread goes on
 * into a synchronous call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Snap2Face
{
    /// <summary>
    /// A message shown over its form while the program waits.
    /// </summary>
    public class WaitControl : Label
    {
        public WaitControl()
        {
            BackColor = Color.LightYellow;
            BorderStyle = BorderStyle.FixedSingle;
            TextAlign = ContentAlignment.MiddleCenter;
            Visible = false;
        }

        public void Show(string message)
        {
            Text = message;
            Visible = true;
            BringToFront();
            Update();
        }

        public void Hide(string message)
        {
            // The message argument is ignored, and the last text stays on the label until the next
            // Show.
            Visible = false;
        }
    }
}
